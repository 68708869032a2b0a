/*
 * Copies each top-level file in a source directory to a destination directory. Files whose names
 * start with "rm" go through the source parser, and only the lines it keeps are written, under a
 * fixed header block. All other files are copied byte for byte, overwriting any existing copy.
 * Each file written or copied then gets the source file's creation, write and access times.
 * Destination paths join dstDir and the file name directly, so dstDir must end with a path
 * separator.
 */
using System;
using System.IO;

using UnityEngine;


class rmFileTrimmer
{
	string m_srcDir;
	string m_dstDir;
	rmSourceParser m_parser;
	string[] m_inputFiles;
	/// <summary>
	/// Running total of parsed lines written across every file; it is never reset.
	/// </summary>
	int m_count = 0;
	
	//-----------------------------------------------------------------------------------
    // Constructor
    //-----------------------------------------------------------------------------------
    public rmFileTrimmer(string srcDir, string dstDir, rmSourceParser parser)
    {
    	m_srcDir = srcDir;
    	m_dstDir = dstDir;
    	m_parser = parser;
    }
	
	//-----------------------------------------------------------------------------------
	void WriteHeader(string fileName, StreamWriter outFile)
	{
		outFile.WriteLine("//-----------------------------------------------------------------------------------");
		outFile.WriteLine("// " + fileName);
		outFile.WriteLine("//-----------------------------------------------------------------------------------");
		outFile.WriteLine("// ");
		outFile.WriteLine("// Copyright (c) Sydevia Interactive Pty Ltd 2015");
		outFile.WriteLine("// All rights reserved.");
		outFile.WriteLine("// ");
		outFile.WriteLine("//-----------------------------------------------------------------------------------");
		outFile.WriteLine("//\tWho\t\t\tWhen\t\tWhat\t");
		outFile.WriteLine("//-----------------------------------------------------------------------------------");
		outFile.WriteLine("//\tDEV\t\t\t01/01/14\tInitial Write");
		outFile.WriteLine("//-----------------------------------------------------------------------------------\t");
	}

	//-----------------------------------------------------------------------------------
	void ProcessFile(string pathName)
	{
		string fileName = Path.GetFileName(pathName);
		if(!fileName.StartsWith("rm"))
		{
			File.Copy(pathName, m_dstDir + fileName, true);
		}
		
		else if(m_parser.Parse(pathName)) 
		{
			StreamWriter outFile = new StreamWriter(m_dstDir + fileName);
			
			if(outFile != null)
			{
				WriteHeader(fileName, outFile);
				
				foreach(string s in m_parser.m_lineList)
				{
					outFile.WriteLine(s);
					m_count++;
				}
				
				outFile.Close();
			}
		}
		else
			return;
		
		// copy the creation and modified meta-data to the destination file
		{
			// This must follow the write or copy, because writing the file itself sets its last
			// write time.
			DateTime fileWriteTime;
			fileWriteTime = System.IO.File.GetCreationTime(pathName);
			System.IO.File.SetCreationTime(m_dstDir + fileName, fileWriteTime);

			fileWriteTime = System.IO.File.GetLastWriteTime(pathName);
			System.IO.File.SetLastWriteTime(m_dstDir + fileName, fileWriteTime);

			fileWriteTime = System.IO.File.GetLastAccessTime(pathName);
			System.IO.File.SetLastAccessTime(m_dstDir + fileName, fileWriteTime);
		}
	}

	//-----------------------------------------------------------------------------------
	public void Process()
	{
		// Only files directly in m_srcDir are processed; subdirectories are not entered.
		m_inputFiles = Directory.GetFiles(m_srcDir);
		int count = 0;
		foreach(string pathName in m_inputFiles)
		{
			ProcessFile(pathName);
			count++;
		}    
	}
}
