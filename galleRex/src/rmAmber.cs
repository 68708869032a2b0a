/*
 * Maps each amber Type to a name, a colour and a bit flag, and strings back to a Type; both tables
 * are indexed by the enum ordinal, so their entries must keep the enum's order.
 */
using UnityEngine;

public class rmAmber 
{
	public enum Type
	{
		None,
		Air,
		Earth,
		Fire,
		Water,
		White,
	}
	private static readonly string[] m_strNames =  { 
		"None",
		"Air",
		"Earth",
		"Fire",
		"Water",
		"White"
	};

	private static readonly Color[] m_colours = { 
		Color.white,
		Color.cyan,
		Color.green,
		new Color( 1.0f, 0.5f, 0.0f),
		Color.blue,
		Color.white,
	};

	public static string GetName( Type t )
	{
		return m_strNames[(int)t];
	}

	public static Color GetColour( Type t )
	{
		return m_colours[(int)t];
	}
	
	public static Type GetTypeFromName( string name )
	{
		for (int i=0;i<m_strNames.Length;i++)
		{
			if ( m_strNames[i].Equals( name ) )
			{
				return (Type)i;
			}	
		}
		return Type.None;
	}
	
	/// <summary>
	/// Substring match in table order; a name holding "None" returns None first.
	/// </summary>
	public static Type GetTypeInName( string searchName )
	{
		for (int i=0;i<m_strNames.Length;i++)
		{
			if ( searchName.Contains( m_strNames[i] ) )
			{
				return (Type)i;
			}	
		}
		
		return Type.None;
	}
	
	/// <summary>
	/// Fire, ordinal 3, gives 1 &lt;&lt; 3 = 8.
	/// </summary>
	public static int GetFlag(Type t)
	{
		int i = (int)t;
		return 1 << i;
	}
}
