/*
 * Writes a plain-text report of every .dll in a directory: each assembly's full name, then its
 * types, then each type's members, with each item's custom attributes listed beneath it. Process
 * opens the writer that Display writes through and closes it again at the end. Display drops its
 * output while that writer is null, so Display and DisplayAttributes write nothing when called
 * outside Process.
 */
using System;
using System.IO;
using System.Reflection;

using UnityEngine;

//-----------------------------------------------------------------------------------
public class rmAsssemblyGetter
{
	/// <summary>
	/// Open only for the duration of Process; null at all other times.
	/// </summary>
	StreamWriter		m_outFile;

	//-----------------------------------------------------------------------------------
	public rmAsssemblyGetter()
	{
	}

	//-----------------------------------------------------------------------------------
	/// <summary>
	/// Lists each assembly in srcDir with its types, their members and attributes, into outFileName.
	/// </summary>
	public void Process(string srcDir, string outFileName)
	{
		m_outFile = new StreamWriter(outFileName);
		foreach (string file in Directory.GetFiles(srcDir, "*.dll"))
		{
			Assembly a = Assembly.LoadFrom(file);
			Display(0, "Assembly: {0}", a.FullName);
			// GetMembers with no binding flags returns public members only.
			foreach (Type t in a.GetTypes())
			{
				Display(1, "Type: {0}", t);
				DisplayAttributes(1, t);
				foreach (MemberInfo mi in t.GetMembers())
				{
					Display(2, "{0}: {1}", mi.MemberType, mi);
					DisplayAttributes(2, mi);
				}
			}
		}
		m_outFile.Close();
		m_outFile = null;
	}

	//-----------------------------------------------------------------------------------
	public void DisplayAttributes(int indent, MemberInfo mi)
	{
		// Passing false excludes attributes inherited from base types or overridden members.
		object[] attributes = mi.GetCustomAttributes(false);

		if (attributes.Length == 0)
			return;

		Display(indent + 1, "Attributes:");
		
		foreach (object attr in attributes)
		{
			Display(indent + 2, "{0}", attr.ToString());
		}
	}

	//-----------------------------------------------------------------------------------
	public void Display(int indent, string format, params object[] param)
	{
		// Each indent level is four spaces, so level 2 gives an eight-space prefix.
		string pad = new string(' ', indent * 4);
		string line = String.Format(format, param);
		if(m_outFile != null)
		{
			m_outFile.WriteLine(pad + line);
		}
	}
}
