using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using galleRex;
using Xunit;

// A game on the library, as a game derives its manager.
public class FwGame : rmGameManagerBase
{
}

// A state that notes its focus changes and the story lines it is sent.
public class FwState : rmState
{
	public static List<string> s_log = new List<string>();

	public override void OnInFocus() { base.OnInFocus(); s_log.Add("in " + name); }

	public override void OnOutFocus() { base.OnOutFocus(); s_log.Add("out " + name); }

	public override void ProcessEvent(rmEvent e)
	{
		rmEventQuestStory story = e as rmEventQuestStory;
		if (story != null)
		{
			s_log.Add("story " + story.GetText());
			new rmStoryLine(story.GetText(), story.GetSpeakerId()).OnWasRead();
		}
	}
}

public class FwState2 : FwState
{
}

public class FwAi : rmAiState
{
	string m_name;

	public FwAi(string name) { m_name = name; }

	public override void Open() { FwState.s_log.Add("open " + m_name); }
	public override void Close() { FwState.s_log.Add("close " + m_name); }
	public override void Shutdown() { FwState.s_log.Add("shut " + m_name); }
	public override void Update() { FwState.s_log.Add("upd " + m_name); }
}

public class FwAiManager : rmAiStateManager
{
}

public class FwRunner : MonoBehaviour
{
}

public class FwParser : rmScriptParser
{
	public List<string> m_lines = new List<string>();

	protected override bool ProcessTokens(string[] tokens)
	{
		m_lines.Add(string.Join("|", tokens));
		return tokens[0] != "BAD";
	}

	public bool Parse(string name) { return ParseScript(name); }

	public int Line() { return m_currentLineNumber; }
}

public class FrameworkTests
{
	string m_dir;

	// A clean engine with a resource folder holding "Anim": four 4x4 frames on a cached texture.
	void Boot()
	{
		EngineLoop.Reset();
		FwState.s_log.Clear();
		m_dir = Directory.CreateTempSubdirectory("h12").FullName;
		EngineLoop.ResourcesFolder = EngineLoop.PrefsFolder = rmTable.DataFolder = m_dir;
		using (BinaryWriter bw = new BinaryWriter(File.Create(Path.Combine(m_dir, "Anim.rnm"))))
		{
			bw.Write(0x52414E4Du); bw.Write(4u); bw.Write(0u); bw.Write(0u);
			for (int i = 0; i < 4; i++)
				foreach (float f in new float[] { i / 4f, 0, (i + 1) / 4f, 1, 4, 4 })
					bw.Write(f);
		}
		rmResourceManager.Create();
		rmResourceManager.Get().Startup(null);
		rmResourceManager.Get().CacheTexture(new Texture2D(16, 4) { name = "Anim" });
	}

	[Fact]
	public void GameManagerStartsItsSystemsRunsAQuestAndShutsThemOnDestroy()
	{
		Boot();
		File.WriteAllText(Path.Combine(m_dir, "Q.rms"), "ADDQUEST,T,Gold,Log\nADDQSTEP,S1,None,,,0,Hello.,,,,0,0,,\nADDQSTEP,S2,None,,,0,Go on.,Done.,,,0,0,,\n");
		GameObject go = new GameObject("Game");
		go.AddComponent<FwGame>();
		rmSingleton<rmStateManager>.Get().PushState("FwState");
		rmSingleton<rmQuestManager>.Get().LoadQuestScript("Q");
		EngineLoop.RunFor(1);
		Assert.Equal(new[] { "in FwState", "story Hello.", "story Go on.", "story Done." }, FwState.s_log);

		Object.Destroy(go);
		EngineLoop.RunFrame();
		Assert.Null(rmSingleton<rmStateManager>.Get());
		Assert.Null(rmSingleton<rmQuestManager>.Get());
		Assert.Equal("out FwState", FwState.s_log[4]);
	}

	[Fact]
	public void MusicPlaysAndResumesAtTheMasterVolume()
	{
		Boot();
		new GameObject("Game").AddComponent<FwGame>();
		EngineLoop.RunFrame();
		rmSoundManager sm = rmSingleton<rmSoundManager>.Get();
		sm.SetMasterVolume(0.5f);
		AudioClip a = new AudioClip { name = "a" }, b = new AudioClip { name = "b" };
		sm.PlayMusic(a, 0.3f, true);
		EngineLoop.RunFor(1);
		sm.PlayMusic(b, 0.3f, true, true);
		EngineLoop.RunFor(1);
		rmSoundObj[] music = (rmSoundObj[])Object.FindObjectsOfType(typeof(rmSoundObj));
		Assert.Equal(0.5f, System.Array.Find(music, m => m.name == "b").GetVolume(), 3);
		sm.PopMusic(b, 0.3f);
		EngineLoop.RunFor(1);
		Assert.Equal(0.5f, System.Array.Find(music, m => m.name == "a").GetVolume(), 3);
		rmSoundObj s = rmObj.New<rmSoundObj>();
		s.SetVolume(0.2f);
		s.Init(a, 0.7f);
		Assert.Equal(0.7f, s.GetVolume(), 3);
	}

	[Fact]
	public void StateStackMovesFocusOnTheNextFrame()
	{
		Boot();
		new GameObject("Game").AddComponent<FwGame>();
		rmStateManager sm = rmSingleton<rmStateManager>.Get();
		sm.PushState("FwState");
		EngineLoop.RunFrame();
		sm.PushState("FwState2");
		EngineLoop.RunFrame();
		sm.PopState();
		EngineLoop.RunFrame();
		Assert.Equal(new[] { "in FwState", "out FwState", "in FwState2", "out FwState2", "in FwState" }, FwState.s_log);
		Assert.Empty(Object.FindObjectsOfType(typeof(FwState2)));
	}

	[Fact]
	public void StateInAndOutOfFocusBeforeTheNextFrameHearsNoEvents()
	{
		Boot();
		new GameObject("Game").AddComponent<FwGame>();
		EngineLoop.RunFrame();
		FwState s = new GameObject("s").AddComponent<FwState>();
		s.OnInFocus();
		s.OnOutFocus();
		rmSingleton<rmEventManager>.Get().CreateEvent(new rmEventQuestStory("Hi.", 0));
		EngineLoop.RunFrame();
		Assert.Equal(new[] { "in s", "out s" }, FwState.s_log);
	}

	[Fact]
	public void AiStatesPushSetPopAndPopAll()
	{
		FwState.s_log.Clear();
		FwAiManager m = new FwAiManager();
		m.PushState(new FwAi("a"));
		m.Update(0.1f);
		m.SetState(new FwAi("b"));
		m.Update(0.1f);
		m.PushState(new FwAi("c"));
		m.PopState();
		m.Update(0.1f);
		m.PushState(new FwAi("d"));
		m.PopAllStates();
		Assert.Equal("open a,upd a,close a,open b,shut a,upd b,shut c,upd b,shut d,shut b", string.Join(",", FwState.s_log));
	}

	// A 5x5 grid of 1-unit cells; the middle column is blocked but for its top cell.
	rmPathFinder Grid()
	{
		rmPathFinderEdgeMapper map = new rmPathFinderEdgeMapper(Vector3.zero, new Vector3(5, 0, 5), 5, 0);
		map.Update();
		for (int z = 0; z < 4; z++)
			map.BlockNodeAt(new Vector3(2.5f, 0, z + 0.5f));
		map.BlockNodeAt(new Vector3(-1, 0, 0));
		map.ResetCosts(10000);
		return new rmPathFinder(map.GetNodes());
	}

	static string Walk(rmPathFinderPath path, int count)
	{
		string s = "";
		for (int i = 0; i < count; i++)
		{
			Vector3 p = path.GetNextWayPoint();
			s += p.x + "," + p.z + " ";
		}
		return s;
	}

	[Fact]
	public void PathGoesRoundTheBlockedCellsSyncAndAsync()
	{
		Boot();
		const string round = "0,0 1,1 1,2 1,3 2,4 3,3 4,2 4,1 4,0 ";
		rmPathFinderPath path = new rmPathFinderPath();
		int[] ids = Grid().FindPath(0, 4, path);
		Assert.Equal(new[] { 4, 9, 14, 18, 22, 16, 11, 6, 0 }, ids);
		Assert.Equal(round, Walk(path, ids.Length));

		rmPathFinder finder = Grid();
		new GameObject().AddComponent<FwRunner>().StartCoroutine(finder.FindPathAsync(0, 4));
		Assert.False(finder.m_done);
		EngineLoop.RunFor(2);
		Assert.True(finder.m_done);
		path = new rmPathFinderPath();
		Assert.True(finder.LoadWaypoints(path));
		Assert.Equal(round, Walk(path, 9));
	}

	[Theory]
	[InlineData(-1, 4)]
	public void PathWithAnIndexOffTheGridIsNull(int start, int end)
	{
		rmPathFinder finder = Grid();
		Assert.Null(finder.FindPath(start, end, null));
		IEnumerator it = finder.FindPathAsync(start, end);
		Assert.False(it.MoveNext());
		Assert.True(finder.m_done);
		Assert.Null(finder.m_path);
	}

	[Theory]
	[InlineData(false, -10f + 15f / 2, 5f)]
	[InlineData(true, 5f, 5f)]
	public void CameraZoomsToItsTargetAndBack(bool snap, float zHalf, float zAt)
	{
		Boot();
		GameObject cam = new GameObject("cam");
		cam.transform.position = new Vector3(0, 0, -10);
		rmCameraZoom zoom = cam.AddComponent<rmCameraZoom>();
		zoom.Init(90, 60, 1, 1, 1, 5, 1, 1, 1, 1);
		GameObject target = new GameObject("target");
		target.transform.position = new Vector3(0, 0, 10);
		zoom.SetFollowTarget(target, 2, snap, 1, 5);
		EngineLoop.RunFor(0.5f);
		Assert.Equal(zHalf, cam.transform.position.z, 1);
		EngineLoop.RunFor(1);
		Assert.Equal(zAt, cam.transform.position.z, 3);
		Assert.True(zoom.IsAtTarget());
		EngineLoop.RunFor(2);
		Assert.Equal(-10, cam.transform.position.z, 3);
	}

	[Fact]
	public void LevelLoaderLoadsAfterItsFadeInThenFadesAndGoes()
	{
		Boot();
		GameObject go = new GameObject("loader");
		rmLevelLoader loader = go.AddComponent<rmLevelLoader>();
		loader.LoadLevel("Level1", new[] { new Texture2D(4, 4), new Texture2D(4, 4) }, 10, new Texture2D(8, 8), null);
		EngineLoop.RunFor(2.9f);
		Assert.Equal("Level1", loader.m_strLevelToLoad);
		EngineLoop.RunFor(0.5f);
		Assert.Null(loader.m_strLevelToLoad);
		EngineLoop.RunFor(2.5f);
		Assert.True(go);
		EngineLoop.RunFor(1);
		Assert.False(go);
	}

	[Fact]
	public void LevelLoaderLoadsWhenItsFramesSumToExactlyTheMinimumTime()
	{
		Boot();
		rmLevelLoader loader = new GameObject("loader").AddComponent<rmLevelLoader>();
		loader.LoadLevel("Level1", null, 10, null, null);
		float step = EngineLoop.FrameStep;
		EngineLoop.FrameStep = 0.25f;
		EngineLoop.RunFor(3.5f);
		EngineLoop.FrameStep = step;
		Assert.Null(loader.m_strLevelToLoad);
	}

	[Theory]
	[InlineData(true, false, "1,2,3,0,1")]
	[InlineData(false, false, "1,2,3,3,3")]
	[InlineData(true, true, "3,2,1,0,3")]
	public void SpritePlaysItsFrames(bool loop, bool reverse, string frames)
	{
		Boot();
		rmSprite2d sprite = rmSpriteManager.CreateSprite2d(10, 20, null, "Anim", 4);
		sprite.PlayAnim(0, loop, false, reverse);
		string seen = "";
		EngineLoop.RunFor(0.125f);
		for (int i = 0; i < 5; i++)
		{
			EngineLoop.RunFor(0.25f);
			seen += (i > 0 ? "," : "") + sprite.GetCurrentAnimFrameNumber();
		}
		Assert.Equal(frames, seen);
	}

	[Fact]
	public void Text3dLaysOutOneGlyphSpriteAChar()
	{
		Boot();
		GameObject go = new GameObject("text");
		go.SetActive(false);
		rmText3d text = go.AddComponent<rmText3d>();
		text.m_fontName = "Anim";
		text.m_text = "!\" $";
		go.SetActive(true);
		EngineLoop.RunFrame();
		rmSprite3d[] glyphs = (rmSprite3d[])Object.FindObjectsOfType(typeof(rmSprite3d));
		Assert.Equal(4, glyphs.Length);
		string seen = "";
		foreach (rmSprite3d g in glyphs)
			seen += g.transform.localPosition.x.ToString("F1") + ":" + g.GetCurrentAnimFrameNumber() + ":" + g.enabled + " ";
		Assert.Equal("0.0:0:True 8.4:1:True 16.8:0:False 25.2:3:True ", seen);
	}

	static string Glyphs()
	{
		string seen = "";
		foreach (rmSprite3d g in (rmSprite3d[])Object.FindObjectsOfType(typeof(rmSprite3d)))
			seen += g.transform.position.x.ToString("F1") + "," + g.transform.position.y.ToString("F1") + ":" + g.transform.eulerAngles.z.ToString("F0") + " ";
		return seen;
	}

	[Theory]
	[InlineData("!", "!", 90, "-7.1,7.1:315 ")]
	[InlineData("!\"", "$!", 360, "10.0,0.0:90 -10.0,0.0:270 ")]
	public void Text3dBurstsRoundItsRadiusAgainAndAgain(string text, string again, float arc, string glyphs)
	{
		Boot();
		GameObject go = new GameObject("text");
		go.SetActive(false);
		rmText3d t = go.AddComponent<rmText3d>();
		t.m_fontName = "Anim";
		t.m_radius = 10;
		t.m_arc = arc;
		t.m_text = text;
		go.SetActive(true);
		EngineLoop.RunFrame();
		Assert.Equal(glyphs, Glyphs());
		t.SetText(again);
		Assert.Equal(glyphs, Glyphs());
	}

	[Fact]
	public void SmoothRandomMovesALittleEachFrame()
	{
		Boot();
		float last = SmoothRandom.Get(1000);
		float moved = 0;
		for (int i = 0; i < 30; i++)
		{
			EngineLoop.RunFrame();
			float v = SmoothRandom.Get(1000);
			Assert.InRange(Mathf.Abs(v - last), 0, 0.05f);
			moved += Mathf.Abs(v - last);
			last = v;
		}
		Assert.True(moved > 0);
	}

	[Theory]
	[InlineData("// note\n\nA,b,c\r\nC\n", true, 4, "A|b|c C")]
	[InlineData("A\nBAD,x\nC\n", false, 2, "A BAD|x")]
	[InlineData(null, false, 0, "")]
	public void ScriptParserHandsEachLinesTokensOn(string script, bool ok, int line, string tokens)
	{
		Boot();
		if (script != null)
			File.WriteAllText(Path.Combine(m_dir, "S.rms"), script);
		FwParser parser = new FwParser();
		Assert.Equal(ok, parser.Parse("S"));
		Assert.Equal(line, parser.Line());
		Assert.Equal(tokens, string.Join(" ", parser.m_lines));
	}
}
