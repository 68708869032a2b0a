using System;
using System.IO;
using System.Text;
using UnityEngine;


/// <summary>
/// Base parser for comma-separated text scripts. Subclasses handle each line's tokens in
/// ProcessTokens.
/// </summary>
public class rmScriptParser 
{	

	protected TextAsset	m_texAsset;
	protected int m_currentLineNumber;
	protected string m_filename;	
	private int m_braceDepth = 0;	
	private int m_classStartDepth = -1;	
	
	/** Default constructor. */
	public rmScriptParser()
	{
	}			
	
	/// <summary>
	/// Returns 0 for null, empty or unparsable input instead of throwing.
	/// </summary>
	public float GetFloat( string strFloat )
	{
		float val = 0.0f;
		
		if( ( strFloat != null ) && ( strFloat.Length > 0 ))
		{
			try
			{
				val = float.Parse( strFloat );
			}
			catch( System.Exception )
			{
			}
		}
		return val;
	}
	
	/// <summary>
	/// Returns 0 for null, empty or unparsable input instead of throwing.
	/// </summary>
	public int GetInt( string strInt )
	{
	    int val = 0;
		
		if( ( strInt != null ) && ( strInt.Length > 0 ))
		{
			try
			{
				val = int.Parse( strInt );
			}
			catch( System.Exception )
			{
			}
		}
		return val;
	}
	
	public string GetString( string strStr )
	{
		if( strStr == null )
		{
			return String.Empty;
		}
		
		// Commas split the fields of a line, so script text writes "<c>" for a literal comma and
		// "<b>" for a line break.
		string strTmp = strStr.Replace( "<b>", "\n" );		
		strTmp = strTmp.Replace( "<c>", "," );
		return strTmp;
	}
	
	/// <summary>
	/// Returns false for null or unparsable input, because the exception from bool.Parse is caught.
	/// </summary>
	public bool GetBool( string strInt )
	{
		bool val = false;	
		try
		{
			val = bool.Parse( strInt );
		}
		catch( System.Exception )
		{
		}
		return val;
	}

	protected virtual bool ProcessTokens( string[] tokens )
	{
		return false;
	}
	
	/** 
	 * Processes a single line from the script file.
	 * 
	 * @param line The line to process.
	 * @return true if processed ok.	
	*/
	protected virtual bool ProcessLine( string line )
	{
		// Only lines whose first two characters are "//" count as comments. Leading spaces make
		// the line a command.
		if( line.StartsWith( "//" ) )
		{				
			return true;
		}
		
		if( line.Length == 0 )
		{
			return true;
		}
		
		char[] delim = {','};
		string[] tokens = line.Split( delim );																
				
		return ProcessTokens( tokens );

	}

	/** 
	 * Processes the script file.
	 * 
	 * @param reader The reader to use.	
	 * @return true if processed ok.	
     */
	protected bool ProcessFile( StreamReader reader )
	{							
		bool bOK = true;
		m_currentLineNumber = 0;
		// Parsing stops at the first line that fails. m_currentLineNumber then holds its 1-based
		// number.
		while( reader.Peek() >= 0 && bOK != false )
		{						
			m_currentLineNumber++;
			bOK = ProcessLine( reader.ReadLine() );
			if( !bOK )
			{
				Log( "Err Failed to process script line " );
			}
		}
		return bOK;
	}

	/** 
	 * Parses the give script.
	 * 
	 * @param scriptName The name of the script.
	 * @return true if scripts parses without errors.	
     */
	protected bool ParseScript( string scriptName )
	{
		bool bOk = false;
		m_filename = scriptName;

		// load script streamreader from the resources folder				
		m_texAsset = (TextAsset)Resources.Load( scriptName + ".rms", typeof(TextAsset) );
		// A missing resource makes the parse return false without reading anything.
		if( null != m_texAsset )
		{
			// Bytes are decoded as ASCII, so any non-ASCII character in the script becomes '?'.
			StreamReader reader = new StreamReader( new MemoryStream( m_texAsset.bytes ), Encoding.ASCII );
			bOk = ProcessFile( reader ); 
		}
		return bOk;
	}

	protected void Log( string str )
	{
	
	}

	protected void LogError( string str )
	{

	}
}
