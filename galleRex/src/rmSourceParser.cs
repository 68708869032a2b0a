/*
 * Strips a C# source file down to its code lines, dropping blank lines, comments, and lines that
 * begin with Debug, rmUtil.Assert or rmUtil.Log. Kept lines are collected in m_lineList. Parse
 * clears that list and passes the reader to the base class's ProcessFile, and ProcessLine is the
 * override that handles each line. inCommentBlock and m_depth carry over from one line to the
 * next, and Parse resets neither of them, so their state also carries over into the next file.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;


class rmSourceParser : rmScriptParser
{
	public List<string> m_lineList;
	bool inCommentBlock = false;
	int m_depth = 0;

	//-----------------------------------------------------------------------------------
   public rmSourceParser()
	{
		m_lineList = new List<string>();
	}

	//-----------------------------------------------------------------------------------
	void AddLine(string line)
	{
		if(m_lineList != null)
		{
			if(line != null)
			{
				m_lineList.Add(line);
			}
		}
	}
	
	//-----------------------------------------------------------------------------------
	// trim off any comments embedded in the line
	//-----------------------------------------------------------------------------------
	string CheckEmbeddedComment(string inLine)
	{
		string outLine = inLine;
		int commentIdx = inLine.IndexOf("/*");
		int commentEndIdx = inLine.IndexOf("*/");
				
		if(commentIdx > 0 && commentEndIdx > commentIdx)
		{
			outLine = inLine.Substring(0, commentIdx);
			commentEndIdx = commentEndIdx + 2;
			if(commentEndIdx < inLine.Length)
			{
				outLine = outLine + inLine.Substring(commentEndIdx, inLine.Length - commentEndIdx);
			}
			
			outLine = CheckEmbeddedComment(outLine);
		}
		
		return(outLine);

	}
	//-----------------------------------------------------------------------------------
	// count the braces
	//-----------------------------------------------------------------------------------
	int GetStartBraceDepth(string inLine, int startIdx, int currDepth)
	{
		int newDepth = currDepth;
		if (startIdx < inLine.Length)
		{
			// Every "{" from startIdx onward adds one, including braces inside string literals.
			int braceIdx = inLine.IndexOf("{", startIdx);

			while (braceIdx != -1)
			{
				newDepth++;
				braceIdx = inLine.IndexOf("{", braceIdx + 1);
			}
		}

		return newDepth;
	}

	//-----------------------------------------------------------------------------------
	int GetEndBraceDepth(string inLine, int startIdx, int currDepth)
	{
		int newDepth = currDepth;
		if (startIdx < inLine.Length)
		{
			int braceIdx = inLine.IndexOf("}", startIdx);

			while (braceIdx != -1)
			{
				newDepth--;
				braceIdx = inLine.IndexOf("}", braceIdx + 1);
			}
		}

		return newDepth;
	}
	
	//-----------------------------------------------------------------------------------
	protected override bool ProcessLine(string inLine)
	{
		string trimmedLine = inLine.Trim();
		if(inCommentBlock == true)
		{
			if(trimmedLine.EndsWith("*/"))
			{
				inCommentBlock = false;
			}
		}
		else
		{
			if(trimmedLine.Length == 0)
			{
				return true;
			}
			
			if(trimmedLine.StartsWith("//"))
			{
				return true;
			}
			
			if(trimmedLine.StartsWith("/*"))
			{
				// A block that closes on its own line leaves nothing open, and what follows it there
				// is parsed as a line of its own.
				int commentEndIdx = trimmedLine.IndexOf("*/", 2);
				inCommentBlock = commentEndIdx < 0;
				return inCommentBlock || ProcessLine(trimmedLine.Substring(commentEndIdx + 2));
			}

			if (trimmedLine.StartsWith("Debug"))
			{
				return true;
			}
			if (trimmedLine.StartsWith("rmUtil.Assert"))
			{
				return true;
			}
	
			if (trimmedLine.StartsWith("rmUtil.Log"))
			{
				return true;
			}
			
			// Embedded block comments are removed from the untrimmed line, so the kept text keeps
			// its indentation.
			inLine = CheckEmbeddedComment(inLine);
			// Count braces
			int oldDepth = m_depth;
			// Every brace on the line counts.
			m_depth = GetStartBraceDepth(trimmedLine, 0, m_depth);
			m_depth = GetEndBraceDepth(trimmedLine, 0, m_depth);


			// Logs a warning for each line that changes the nesting depth.
			if (oldDepth != m_depth)
			{
				Debug.LogWarning( "Depth change " + m_depth + " \n" +trimmedLine);
				oldDepth = m_depth;
			}

			// The line is cut at the first "//" found after position 0, wherever that "//" appears
			// in the line.
			int commentIdx = inLine.IndexOf("//");
			if(commentIdx > 0)
			{
				inLine = inLine.Substring(0, commentIdx);
			}
			AddLine(inLine);
		}
		
		return true;
	}

	//-----------------------------------------------------------------------------------
	public bool Parse(string fileName)
	{
		bool result = false;
		m_lineList.Clear();
		StreamReader reader = new StreamReader(fileName);
		if(reader != null)
		{
			// The result is whatever the base class's ProcessFile returns.
			result = ProcessFile(reader);
		}

		return result;
	}
}
