using System;
using System.Xml.Serialization;

public class rmQuestRewardManager  
{
	public const string STR_QUEST_REWARD_DELIMITER       = ";";
	public const string STR_QUEST_REWARD_PARAM_DELIMITER = ":";   
 		
	public rmQuestRewardManager ()
	{
	}
	
	/// <summary>
	/// Splits on ";" and drops empty entries, so ";;a;" gives just "a"; returns null for null input
	/// or when nothing is left.
	/// </summary>
	public string[] GetRewards(string rewards)
	{
        if (rewards == null)
            return null;
    	
		char[] delims = STR_QUEST_REWARD_DELIMITER.ToCharArray();
		string[] s = rewards.Split(delims, StringSplitOptions.RemoveEmptyEntries);
		
		//return if one exists!!!
		if (s.Length > 0)
			return s;
		else
			return null;
	}
	
	public virtual void ProcessReward(string rewards)
	{
		// GetRewards can return null even for non-empty input (for example ";;").
		string []singleReward = GetRewards(rewards);
		if (singleReward != null)
		{
			// Each reward, "name" or "name:param", is granted as an OnReward quest event.
			foreach (string r in singleReward)
			{
				string[] p = r.Split(STR_QUEST_REWARD_PARAM_DELIMITER.ToCharArray());
				rmSingleton<rmEventManager>.Get().CreateEvent(new rmEventQuest("OnReward", p[0].Trim(), p.Length > 1 ? p[1].Trim() : null));
			}		
		}
	}
	

}
