using System;
using System.IO;
using System.Reflection;

using UnityEngine;

//-----------------------------------------------------------------------------------
public class rmAsssemblyGetter
{
	StreamWriter		m_outFile;

	//-----------------------------------------------------------------------------------
	public rmAsssemblyGetter()
	{
	}

	//-----------------------------------------------------------------------------------
	public void DisplayAttributes(int indent, MemberInfo mi)
	{
		// Only attributes declared directly on the member are listed, not inherited ones.
		object[] attributes = mi.GetCustomAttributes(false);

		// Members with no attributes print nothing, not even the heading.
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
		// Each indent level is four spaces.
		string pad = new string(' ', indent * 4);
		string line = String.Format(format, param);
		// Output is written only when an output file is set.
		if(m_outFile != null)
		{
			m_outFile.WriteLine(pad + line);
		}
	}
}
