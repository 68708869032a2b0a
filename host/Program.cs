using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;

/// <summary>
/// Does Unity's part for the game: builds the scene the game's fields name, in code, then runs
/// frames and reads one command a line from standard input.
/// </summary>
public static class Program
{
	static GameObject Child(string name, GameObject parent, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.SetActive(active);
		if (null != parent)
			go.transform.parent = parent.transform;
		return go;
	}

	// An LED board draws its points as particles, so each one sits beside its ParticleSystem.
	static T Board<T>(string name, GameObject group, int w, int h) where T : rmUiLedDisplay
	{
		GameObject go = Child(name, group);
		go.AddComponent<ParticleSystem>();
		T board = go.AddComponent<T>();
		board.m_pixWidth = w;
		board.m_pixHeight = h;
		return board;
	}

	// A power-up model: hidden, with the renderer its fades colour.
	static GameObject Model(string name, GameObject parent)
	{
		GameObject go = Child(name, parent, false);
		go.AddComponent<MeshRenderer>();
		return go;
	}

	static Texture2D Blank(string name, int w, int h)
	{
		Texture2D tex = new Texture2D(w, h);
		tex.name = name;
		return tex;
	}

	static AudioClip Clip(string name)
	{
		AudioClip clip = new AudioClip();
		clip.name = name;
		return clip;
	}

	// Tests build the same scene.
	public static rmIxlaTecGame BuildScene()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.AddComponent<Camera>();
		cam.AddComponent<Light>();

		// Awake reads the fields, so the game's object stays inactive until they are set.
		GameObject root = new GameObject("Game");
		root.SetActive(false);
		rmIxlaTecGame game = root.AddComponent<rmIxlaTecGame>();
		root.AddComponent<rmUnityAd>();

		game.m_guiSkin = new GUISkin();
		game.m_fadeTexture = Blank("m_fadeTexture", 4, 4);
		game.m_titleTexture = Blank("m_titleTexture", 256, 128);
		game.m_logoSmallTexture = Blank("m_logoSmallTexture", 32, 16);
		game.m_texLoadCircle = Blank("m_texLoadCircle", 128, 128);
		game.m_shaderColourLine = new Shader();
		foreach (FieldInfo f in typeof(rmIxlaTecGame).GetFields())
		{
			if (f.FieldType == typeof(AudioClip))
				f.SetValue(game, Clip(f.Name));
		}
		game.m_music = new AudioClip[] { Clip("m_music0"), Clip("m_music1") };

		game.m_displays = Child("m_displays", root);
		game.m_displaysMenu = Child("m_displaysMenu", root, false);
		game.m_displaysCredit = Child("m_displaysCredit", root, false);
		game.m_displaysTable = Child("m_displaysTable", root, false);
		GameObject d = game.m_displays;
		game.m_ledMainBoard = Board<rmUiLedMainBoard>("m_ledMainBoard", d, 64, 96);
		game.m_ledScoreBoard = Board<rmUiLedDisplay>("m_ledScoreBoard", d, 68, 8);
		game.m_ledInputBoard = Board<rmUiLedDisplay>("m_ledInputBoard", d, 64, 9);
		game.m_ledMeterBoard = Board<rmUiLedDisplay>("m_ledMeterBoard", d, 64, 8);
		game.m_ledProgBoard = Board<rmUiLedProgession>("m_ledProgBoard", d, 8, 96);
		game.m_ledIrqTimeBoard = Board<rmUiLedProgession>("m_ledIrqTimeBoard", d, 8, 96);
		game.m_ledIrqTimeBoard.m_leftSide = false;
		game.m_ledConsoleBoard = Board<rmUiLedConsole>("m_ledConsoleBoard", d, 100, 50);
		game.m_ledMenu = Board<rmUiLedDisplay>("m_ledMenu", game.m_displaysMenu, 64, 96);
		game.m_ledCreditBoard = Board<rmUiLedCredits>("m_ledCreditBoard", game.m_displaysCredit, 100, 120);
		game.m_ledTableBoard = Board<rmUiLedCredits>("m_ledTableBoard", game.m_displaysTable, 84, 100);
		game.m_panel = Child("m_panel", root, false);

		// Power-up models start hidden; the IRQ stack shows clones of them on the three nodes.
		game.m_powerUp = Child("m_powerUp", root, false);
		game.m_powerUpNodeRoot = Child("m_powerUpNodeRoot", d);
		game.m_powerUpNodes = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			game.m_powerUpNodes[i] = Child("m_powerUpNode" + i, game.m_powerUpNodeRoot);
			game.m_powerUpNodes[i].transform.position = new Vector3(0, i, 0);
		}
		game.m_powerUpBusFlush = Model("m_powerUpBusFlush", root);
		game.m_powerUpRamFlush = Model("m_powerUpRamFlush", root);
		game.m_powerUpDataSlow = Model("m_powerUpDataSlow", root);
		game.m_powerUpAutoFire = Model("m_powerUpAutoFire", root);

		// The background binary text: a prefab with a TextMesh, cloned by the spawner. Like a
		// prefab it is out of the scene: it sits under an inactive holder while its clones run.
		GameObject prefab = Child("m_bgTextObj", Child("Prefabs", null, false));
		prefab.AddComponent<MeshRenderer>();
		prefab.AddComponent<TextMesh>();
		prefab.AddComponent<rm3dIxlaTecBgText>();
		GameObject bg = new GameObject("BgTextSpawner");
		bg.SetActive(false);
		bg.AddComponent<rm3dIxlaTecBgTextSpawner>().m_bgTextObj = prefab;
		bg.SetActive(true);

		root.SetActive(true);
		return game;
	}

	static void PrintScreen()
	{
		foreach (string line in EngineLoop.LastFrame())
			Console.WriteLine(line);
	}

	// Frames run faster than the wall clock, but a server's reply comes in real time: while a request
	// is out, each frame takes its own step of wall time, as in the game.
	static void Wait(float seconds)
	{
		for (float t = EngineLoop.FrameStep / 2; t < seconds && !EngineLoop.Quit; t += EngineLoop.FrameStep)
		{
			long start = Environment.TickCount64;
			EngineLoop.RunFrame();
			int left = (int)(EngineLoop.FrameStep * 1000 - (Environment.TickCount64 - start));
			if (left > 0 && Array.Exists((rmCommReq[])UnityEngine.Object.FindObjectsOfType(typeof(rmCommReq)), r => !r.IsDone()))
				Thread.Sleep(left);
		}
	}

	public static void Main()
	{
		EngineLoop.ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
		// Runs talk to this machine, never the game's own server: the server stand-in's port unless set.
		if (null == Environment.GetEnvironmentVariable("UBERCOM_SERVER_URL"))
			Environment.SetEnvironmentVariable("UBERCOM_SERVER_URL", "http://127.0.0.1:5101/");
		BuildScene();
		Console.WriteLine("commands: wait SECONDS | click LABEL | key NAME | tap X Y | screen | quit");
		EngineLoop.RunFor(2.0f);
		PrintScreen();
		string line;
		while (!EngineLoop.Quit && null != (line = Console.ReadLine()))
		{
			string[] arg = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			string rest = arg.Length > 1 ? arg[1].Trim() : "";
			try
			{
				switch (arg.Length > 0 ? arg[0] : "")
				{
					case "wait":
						Wait(float.Parse(rest, CultureInfo.InvariantCulture));
						break;
					case "click":
						EngineLoop.ClickButton(rest);
						EngineLoop.RunFrame();
						break;
					case "key":
						EngineLoop.PressKey(Enum.Parse<KeyCode>(rest, true));
						EngineLoop.RunFor(2 * EngineLoop.FrameStep);
						break;
					case "tap":
						string[] xy = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
						EngineLoop.Tap(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
						EngineLoop.RunFor(2 * EngineLoop.FrameStep);
						break;
					case "screen":
						PrintScreen();
						break;
					case "quit":
						return;
					case "":
						break;
					default:
						throw new ArgumentException("unknown command");
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(line + ": " + ex.Message);
			}
		}
	}
}
