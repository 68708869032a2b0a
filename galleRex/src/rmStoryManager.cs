using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Maps story characters to portrait texture names and display names, and shows story text lines
/// over a dimmed strip.
/// </summary>
public class rmStoryManager : rmSingleton<rmStoryManager>
{
	/// <summary>
	/// Order must match m_strCharacters index for index, because names are looked up by casting the
	/// enum value.
	/// </summary>
	public enum CharacterId
	{
		Ranger,						// 1ST CHARACTER PLAER IS ALWAYS RANGER!!
		Sibling,					// 2ND player
		MirrorMachine,				// MirrorMachine
		OldRanger,					// OldRanger
		Mykolas,					// The baddie
		QueenGuiltine,				// Old Rangers deceased wife
		
		// spirits
		SpiritAir,					// SpiritAir
		SpiritEarth,				// SpiritEarth,
		SpiritFire,					// SpiritFire

		// villager
		VillagerA,				// Blue hair, Pitty Pants
		VillagerB,				// Bald, wrinkles listens to scarlet like elder
		VillagerC,				// blue and white face paint
		VillagerD,				// bearded pitty pants glasses
		VillagerE,				// young miletary dude
		VillagerF,				// Milatary brek.
		VillagerG,				// same barber shop as hermit
		VillagerH, 				// ugly old hag
		
		TextPopUp,	
		// none
		None,						// mark end of list
	};
	
	/// <summary>
	/// Spellings here differ from some enum names, such as QueenGiltine and TextPopup; these
	/// strings are what get returned and used for textures.
	/// </summary>
	public static string[] m_strCharacters = new string[] { 
		"Ranger",
		"Sibling",
		"MirrorMachine",
		"OldRanger",
		"Mykolas",
		"QueenGiltine",
		
		"SpiritAir",
		"SpiritEarth",
		"SpiritFire",
		
		"VillagerA",
		"VillagerB",
		"VillagerC",
		"VillagerD",
		"VillagerE",
		"VillagerF",
		"VillagerG",
		"VillagerH",
		
		"TextPopup",
		
		"None"
	};
	
	public static string[] m_strMainCharacters = new string[] {
		"PlayerMale",
		"PlayerFemale"
	};
	
	private bool m_mainCharIsMale = true;
	private Dictionary<CharacterId,string>	m_characetrNameMap;
	private rmStoryPanel m_panel;
	
	private rmStoryTextParser m_textParser;
	
	public string GetSpeakerTextureName(CharacterId cId)
	{
		// Ranger and Sibling swap the male and female player textures depending on which the
		// player chose.
		if ( cId == CharacterId.Ranger )
		{
			if (m_mainCharIsMale)
				return m_strMainCharacters[0];
			else
				return m_strMainCharacters[1];
		}
		else if ( cId == CharacterId.Sibling )
		{
			if (m_mainCharIsMale)
				return m_strMainCharacters[1];
			else
				return m_strMainCharacters[0];
		}
		
		int idx = (int)cId;
		if ( idx < m_strCharacters.Length )
			return m_strCharacters[idx];
		
		return null;
	}
	
	public void SetTextParser( rmStoryTextParser parser )
	{
		m_textParser = parser;	
	}
	
	public string ParseStoryLine( string line )
	{
		if ( null != m_textParser )
		{
			return m_textParser.Processline( line );
		}
		
		return line;
	}
	
	public void SetMainCharacterIsMale(bool val)
	{
		m_mainCharIsMale = val;
	}
	
	public string GetCharacterName(CharacterId id)
	{
		if (null != m_characetrNameMap  && m_characetrNameMap.ContainsKey(id))
		{
			return m_characetrNameMap[id];
		}
		
		return null;
	}
	
	//
	// Create a line of text that will fade away when done.
	//
	public void CreateTextLine(string str, CharacterId id, float totalTimeAlive = 0.5f ) 
	{
		str = ParseStoryLine(str);

		// The first line creates the shared text object and its backing panel; later lines are
		// queued on that same object.
		if (null == rmTextLine.s_instance)
		{
			rmTextLine.s_instance = rmObj.New<rmTextLine>();
			if (null != rmTextLine.s_instance)
			{
				rmTextLine.s_instance.SetListenGroup(rmEventGroup.Quest);
				rmTextLine.s_instance.LoadAnim("PeledaFont", false);
				rmTextLine.s_instance.SetScale(0.7f);
				rmTextLine.s_instance.AddLine( str, totalTimeAlive );

				// temp hook for new story line
				rmScreenPanel panel = rmObj.New<rmScreenPanel>();
				if ( null != panel )
				{
					// project x, y, width height, alpha
					panel.Init ( 0, 640, rmUi.GetScreenWidth(), 50, 0.5f);
					panel.SetParent ( rmTextLine.s_instance );
				}
			}

		}
		else
		{      
			rmTextLine.s_instance.AddLine( str, totalTimeAlive );
		}
	}

	public override void Startup()
	{
		base.Startup();
		m_characetrNameMap = new Dictionary<CharacterId, string>();
		
		for (int i=0;i<m_strCharacters.Length; i++)
		{
			// Relies on the enum values counting up from 0 in step with the array; a duplicate key
			// would throw here.
			m_characetrNameMap.Add(((CharacterId)i), m_strCharacters[i]); 
		}
		
		m_panel = rmObj.New<rmStoryPanel>();
	}
	
	public override void Shutdown()
	{
		m_characetrNameMap = null;
		rmObj.Delete(m_panel);
		base.Shutdown();
	}

		
}
