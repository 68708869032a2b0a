using System;
using System.IO;
using UnityEngine;
using galleRex;

/// <summary>
/// A game on the library: pushes its state, loads its quest and finds a path round a wall.
/// </summary>
public class ExampleGame : rmGameManagerBase
{
	public override void Start()
	{
		base.Start();
		rmSingleton<rmStateManager>.Get().PushState("ExampleState");
		rmSingleton<rmQuestManager>.Get().LoadQuestScript("Example");

		// A 5 by 5 grid of 1-unit cells with the middle column blocked but for its top cell.
		rmPathFinderEdgeMapper map = new rmPathFinderEdgeMapper(Vector3.zero, new Vector3(5, 0, 5), 5, 0);
		map.Update();
		for (int z = 0; z < 4; z++)
			map.BlockNodeAt(new Vector3(2.5f, 0, z + 0.5f));
		map.ResetCosts(10000);
		rmPathFinderPath path = new rmPathFinderPath();
		int[] nodes = new rmPathFinder(map.GetNodes()).FindPath(0, 4, path);
		string line = "path:";
		foreach (int n in nodes)
		{
			Vector3 p = path.GetNextWayPoint();
			line += " (" + p.x + "," + p.z + ")";
		}
		Debug.Log(line);
	}
}

/// <summary>
/// Prints each story line the quest sends while this state has focus, and marks it read so the
/// quest goes on.
/// </summary>
public class ExampleState : rmState
{
	public override void OnInFocus()
	{
		base.OnInFocus();
		Debug.Log("state " + name + " in focus");
	}

	public override void ProcessEvent(rmEvent theEvent)
	{
		rmEventQuestStory story = theEvent as rmEventQuestStory;
		if (story != null)
		{
			Debug.Log("story: " + story.GetText());
			new rmStoryLine(story.GetText(), story.GetSpeakerId()).OnWasRead();
		}
	}
}

public static class Program
{
	public static void Main()
	{
		EngineLoop.ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
		// The quest tables are written to a folder of their own, removed at the end.
		string data = EngineLoop.PrefsFolder = rmTable.DataFolder = Directory.CreateTempSubdirectory("rmExample").FullName;
		GameObject game = new GameObject("Game");
		game.AddComponent<ExampleGame>();
		EngineLoop.RunFor(1);
		UnityEngine.Object.Destroy(game);
		EngineLoop.RunFrame();
		Directory.Delete(data, true);
	}
}
