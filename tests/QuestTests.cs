/*
 * Boots the resource, database, event, story and quest managers in a temp folder. A driver object
 * updates the event and quest managers each frame, and a listener records every quest-group event
 * as a line of text. Scripts are written as .rms files into that folder and loaded by name. The
 * recorder's lines then show which reads, story events, actions and rewards came out, and in what
 * order. s_seen is static, so Boot clears it on a fresh start but keeps it across a restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Notes every quest-group event it is handed.
public class QuestRecorder : rmEventListener
{
	/// <summary>
	/// Static so tests read it without holding the listener instance.
	/// </summary>
	public static List<string> s_seen = new List<string>();

	public override void Awake() { base.Awake(); SetListenGroup(rmEventGroup.Quest); }

	public override void ProcessEvent(rmEvent e)
	{
		rmEventQuest q = e as rmEventQuest;
		rmEventQuestAction a = e as rmEventQuestAction;
		// Quest events become "action name param", as in "OnReward Gold 50". Action events become
		// "Action", the action, then Gate or Door by IsForMe. Any other event gives its id.
		s_seen.Add(q != null ? q.GetAction() + " " + q.GetObjName() + " " + q.GetObjParam()
			: a != null ? "Action " + a.GetAction() + " " + (a.IsForMe("Gate") ? "Gate" : "Door") : e.GetId().ToString());
	}
}

// Updates the managers each frame, as rmGameManagerBase does.
public class QuestDriver : MonoBehaviour
{
	void Update()
	{
		// Events are dispatched before quests update within each frame.
		rmSingleton<rmEventManager>.Get().Update();
		rmSingleton<rmQuestManager>.Get().Update();
	}
}

public class QuestTests
{
	string m_dir;

	void Write(string name, string text) { File.WriteAllText(Path.Combine(m_dir, name), text); }

	// The story font and panel the library ships, beside the test's own scripts.
	void ShippedArt()
	{
		string shipped = Path.Combine(AppContext.BaseDirectory, "Resources");
		Directory.CreateDirectory(Path.Combine(m_dir, "Textures"));
		// Copies the four font and panel files from the build's Resources into the temp folder,
		// which serves as the resource folder.
		foreach (string f in new[] { "PeledaFont.rnm.bytes", "Panel.rnm.bytes", "Textures/PeledaFont.png", "Textures/Panel.png" })
			File.Copy(Path.Combine(shipped, f), Path.Combine(m_dir, f));
	}

	// Starts the managers as rmGameManagerBase does; restart keeps the folders of the last run.
	void Boot(bool restart = false)
	{
		EngineLoop.Reset();
		if (!restart)
		{
			m_dir = Directory.CreateTempSubdirectory("h9").FullName;
			// Resources and prefs share the temp folder, and tables go in its Data subfolder.
			EngineLoop.ResourcesFolder = EngineLoop.PrefsFolder = m_dir;
			rmTable.DataFolder = Path.Combine(m_dir, "Data");
			ShippedArt();
			QuestRecorder.s_seen.Clear();
		}
		// Each manager is destroyed and created again, so no singleton from an earlier test or run
		// carries over.
		rmResourceManager.Destroy(); rmResourceManager.Create(); rmResourceManager.Get().Startup(null);
		rmDbase.Destroy(); rmDbase.Create(); rmDbase.Get().Startup();
		rmEventManager.Destroy(); rmEventManager.Create(); rmEventManager.Get().Startup();
		rmStoryManager.Destroy(); rmStoryManager.Create(); rmStoryManager.Get().Startup();
		rmQuestManager.Destroy(); rmQuestManager.Create(); rmQuestManager.Get().Startup();
		new GameObject().AddComponent<QuestDriver>();
		rmObj.New<QuestRecorder>();
	}

	// Lets the panel show its whole line, then pages on with Jump.
	static void Page()
	{
		// 1.5 seconds lets the panel finish showing the line before Space pages on.
		EngineLoop.RunFor(1.5f);
		EngineLoop.PressKey(KeyCode.Space);
		EngineLoop.RunFor(0.2f);
	}

	static void Heal()
	{
		rmEventManager.Get().CreateEvent(new rmEventQuest("OnHeal", "Crystal", ""));
		EngineLoop.RunFor(0.2f);
	}

	static int Seen(string s) { return QuestRecorder.s_seen.FindAll(x => x == s).Count; }

	[Fact]
	public void ScriptedQuestShowsItsLinesAdvancesOnEventsRewardsAndCompletes()
	{
		Boot();
		// Index 5 of each ADDQSTEP is the count needed: 0 for the talk step, 2 for the heal step.
		// The heal step's index 8 lists its targets, split on ';', which get the Open action.
		Write("heal.rms", "// two steps\nADDQUEST,Crystal,Gold:50,Heal the crystal\n"
			+ "ADDQSTEP,Talk,None,,,0,Look at that crystal!,,,,3,3,,\n"
			+ "ADDQSTEP,Heal,OnHeal,Crystal,,2,Heal it twice,Healed at last,Door;Gate,Open,0,4,Gem,Crystal\n");
		Assert.NotNull(rmQuestManager.Get().LoadQuestScript("heal"));
		EngineLoop.RunFor(0.5f);
		// The active quest's title comes back with a leading star.
		Assert.Equal("*Crystal", rmQuestManager.Get().GetActiveQuests(5)[0].GetTitle());

		Page();
		Assert.Equal(1, Seen("OnRead OldRanger Look at that crystal!"));
		Heal();	// while its line shows, a step counts no other event
		Page();
		Assert.Equal(1, Seen("OnRead Ranger Heal it twice"));
		Heal();
		// Each heal that counts adds one QuestStory event.
		Assert.Equal(2, Seen("QuestStory"));
		Heal();
		Assert.Equal(3, Seen("QuestStory"));
		// No reward is given until the closing line has been read.
		Assert.Equal(0, Seen("OnReward Gem "));
		Page();
		Assert.Equal(1, Seen("OnRead Mykolas Healed at last"));
		EngineLoop.RunFor(0.5f);
		// The action goes out once per target, in script order: Door, then Gate.
		Assert.Equal(new[] { "Action Open Door", "Action Open Gate" }, QuestRecorder.s_seen.FindAll(x => x.StartsWith("Action")));
		Assert.Equal(1, Seen("OnReward Gem "));
		Assert.Equal(1, Seen("OnReward Gold 50"));
		// With the quest done, GetActiveQuests gives null.
		Assert.Null(rmQuestManager.Get().GetActiveQuests(5));
	}

	[Fact]
	public void QuestTablesAreSeededOnceAndLoadedAfterARestart()
	{
		Boot();
		Assert.True(rmDbase.Get().AddQuest(7, 3, 0, "Later", "Log", "Gem"));
		rmDbase.Get().GetQuestTable().Save("rmQuest.dat");
		Boot(true);
		// Quest 7, saved to rmQuest.dat, is found after the restart, so startup loads the saved
		// table instead of seeding over it.
		Assert.Equal(7, rmDbase.Get().FindQuestId("Later"));
		rmQuestManager.Get().SetNextQuestId(1);
		EngineLoop.RunFor(0.2f);
		// Quest 1 comes from the seeded table, not from a script.
		rmQuest q = rmQuestManager.Get().GetActiveQuests(1)[0];
		Assert.Equal("Heal the corrupted area", q.GetTitle());
		Assert.Equal("CorruptionCrystalFire", q.GetCurrentStep().GetListenName());
	}

	[Theory]
	[InlineData("OnHit", "Gate", "red", true)]
	[InlineData("OnHit", "Gate", "blue", false)]
	[InlineData("OnHit", "Wall", "red", false)]
	[InlineData("OnMiss", "Gate", "red", false)]
	[InlineData("GoldenTicket", "", "", true)]
	public void StepCompletesOnlyOnTheEventItListensFor(string action, string name, string param, bool done)
	{
		Boot();
		// The step listens for OnHit on Door or Gate with param red. Only a full match ends the
		// quest, while GoldenTicket ends it with empty name and param.
		Write("hit.rms", "ADDQUEST,Hit,,Hit it\nADDQSTEP,Hit,OnHit,Door;Gate,red,1,,,,,0,0,,\n");
		rmQuestManager.Get().LoadQuestScript("hit");
		EngineLoop.RunFor(0.2f);
		rmEventManager.Get().CreateEvent(new rmEventQuest(action, name, param));
		EngineLoop.RunFor(0.2f);
		Assert.Equal(done, rmQuestManager.Get().GetActiveQuests(1) == null);
	}

	[Fact]
	public void ChainedScriptStartsWhenTheFirstQuestEnds()
	{
		Boot();
		Write("b.rms", "ADDQUEST,Chest,,Then this\nADDQSTEP,Wait,OnX,,,1,,,,,0,0,,\nADDQUEST,Exit,,Last\nADDQSTEP,Wait,OnX,,,1,,,,,0,0,,\n");
		// a.rms ends with ADDQCHAIN,b. Once First's zero-count step completes, b's first quest,
		// Chest, becomes active.
		Write("a.rms", "ADDQUEST,First,;;,Do this\nADDQSTEP,Done,None,,,0,,,,,0,0,,\nADDQCHAIN,b\n");
		rmQuestManager.Get().LoadQuestScript("a");
		EngineLoop.RunFor(0.5f);
		Assert.Equal("*Chest", rmQuestManager.Get().GetActiveQuests(5)[0].GetTitle());
	}

	[Theory]
	[InlineData("ADDQSTEP,Hit,OnHit,,,1,,,,,0,0,,")]
	[InlineData("ADDQUEST,Hit,Gem")]
	[InlineData("ADDQUEST,Hit,Gem,Log\nADDQSTEP,Hit,OnHit")]
	[InlineData(null)]
	public void BadOrMissingScriptQueuesNothing(string script)
	{
		Boot();
		if (script != null)
			Write("bad.rms", script);
		// A step with no quest, a quest line short a field, a step line cut short, and no file
		// each give null and leave the manager idle.
		Assert.Null(rmQuestManager.Get().LoadQuestScript("bad"));
		Assert.False(rmQuestManager.Get().IsActive());
	}

	[Fact]
	public void StoryPanelShowsItsTextAfterACutSceneAndPagesPastTrailingWhiteSpace()
	{
		Boot();
		string lines = string.Concat(System.Linq.Enumerable.Repeat("Line\n", 24));	// the 24th newline fills the panel
		// Two spaces follow the last newline, and paging must not stall on them.
		rmEventManager.Get().CreateEvent(new rmEventQuestStory(lines + "  ", rmStoryManager.CharacterId.None));
		EngineLoop.RunFor(1.5f);
		// The cut scene is switched on and then off, and the text must be visible again
		// afterwards.
		rmStoryPanel.m_cutSceneOn = true;
		EngineLoop.RunFor(0.2f);
		rmStoryPanel.m_cutSceneOn = false;
		EngineLoop.RunFor(0.2f);
		rmStoryTextRect2d text = (rmStoryTextRect2d)UnityEngine.Object.FindObjectsOfType(typeof(rmStoryTextRect2d))[0];
		Assert.True(text.TestFlag(rmSprite2d.VISIBLE_FLAG));
		// Four pages past the full panel still give only one OnRead.
		for (int i = 0; i < 4; i++)
			Page();
		Assert.Single(QuestRecorder.s_seen.FindAll(x => x.StartsWith("OnRead")));
	}
}
