using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The game tests' common moves: start the program, click, press a key, read a field.
static class GameRun
{
	// A field by name, declared on the object's class or any class it derives from.
	public static object F(object o, string n)
	{
		for (Type t = o.GetType(); ; t = t.BaseType)
		{
			FieldInfo f = t.GetField(n, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
			if (f != null)
				return f.GetValue(o);
		}
	}

	// A start of the program: the statics a new process would have, prefs in the given folder (a
	// new one if none) and the game's server at serverUrl (the closed port if none), then the scene.
	public static rmIxlaTecGame Boot(string prefs = null, string serverUrl = null)
	{
		EngineLoop.Reset();
		EngineLoop.ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
		EngineLoop.PrefsFolder = prefs ?? Directory.CreateTempSubdirectory("game").FullName;
		Environment.SetEnvironmentVariable("UBERCOM_SERVER_URL", serverUrl ?? NoServer.Url);
		rmIxlaTecGameStats.ResetSaveGameData();
		rmIxlaTecGameStats.m_unlocks = rmIxlaTecGameStats.m_arcadeCount = 0;
		rmIxlaTecGame game = Program.BuildScene();
		EngineLoop.RunFor(2);
		return game;
	}

	public static void Click(string label, float wait = 2)
	{
		EngineLoop.ClickButton(label);
		EngineLoop.RunFor(wait);
	}

	public static void Key(KeyCode key, float wait = 0)
	{
		EngineLoop.PressKey(key);
		EngineLoop.RunFor(2 * EngineLoop.FrameStep + wait);
	}

	// Runs frames, each followed by between if given, until done holds; fails if it never does.
	public static void RunUntil(Func<bool> done, Action between = null)
	{
		for (int i = 0; i < 9000 && !done(); i++)
		{
			EngineLoop.RunFrame();
			between?.Invoke();
		}
		Assert.True(done());
	}
}
