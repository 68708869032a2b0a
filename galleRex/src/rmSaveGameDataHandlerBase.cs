/*
 * Writes a count of 100, then that many fixed strings; the reader reads the count and discards
 * that many strings, so the two must stay symmetric.
 */
using System;
using System.IO;

//
// Save out player quest state
//
//
internal class rmSaveGameDataHandlerBase 
{
	internal rmSaveGameDataHandlerBase ()
	{	
	}
	
	internal virtual void Serialise( BinaryWriter bw )
	{
		int numStrings = 100;
		bw.Write( numStrings );
		for (int i=0;i<numStrings; i++ )
		{
			bw.Write( " Someone Was Here " );	
		}
	}
	
	internal virtual void Serialise( BinaryReader br )
	{
		int numStrings = br.ReadInt32();
		for (int i=0;i<numStrings; i++ )
		{
			String str = br.ReadString();
		}
	}
}
