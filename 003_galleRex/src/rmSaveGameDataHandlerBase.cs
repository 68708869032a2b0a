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
	
	/// <summary>
	/// Writes the number of active quests followed by their ids; reading must use the same order.
	/// </summary>
	internal virtual void Serialise( BinaryWriter bw )
	{
		rmQuest[] quests = rmSingleton<rmQuestManager>.Get().GetActiveQuests( int.MaxValue ) ?? new rmQuest[0];
		bw.Write( quests.Length );
		foreach ( rmQuest quest in quests )
		{
			bw.Write( quest.GetQuestId() );
		}
	}
	
	internal virtual void Serialise( BinaryReader br )
	{
		int numQuests = br.ReadInt32();
		for (int i=0;i<numQuests; i++ )
		{
			// Each quest is queued, so the quest manager starts it again at its first step.
			rmSingleton<rmQuestManager>.Get().SetNextQuestId( br.ReadInt32() );
		}
	}
}
