/*
 * Plays story rounds, Continue, IRQ power-ups and save and restore through the booted scene. It
 * also drives a few components (cube, LED board, text test, pixel group) directly. Each test
 * instance has its own temp prefs folder, deleted in Dispose, so a later Boot on m_prefs in the
 * same test reads back what the game saved. The local RunUntil waits for the state to become a
 * given type and can collect every drawn line, which is how brief fly-in labels are caught. Rounds
 * are skipped with Q, and numbers are placed straight into a spawner's active list to set up exact
 * hits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using static GameRun;

// Story, Continue, the IRQ power-ups and saving, each played through the scene the host builds
// with the desktop keys.
public class GameStoryTests : IDisposable
{
	rmIxlaTecGame m_game;
	/// <summary>
	/// xUnit builds a new instance for each test, so every test gets its own folder.
	/// </summary>
	string m_prefs = Directory.CreateTempSubdirectory("g1").FullName;

	public void Dispose() { Directory.Delete(m_prefs, true); }

	object State() { return F(m_game, "m_currState"); }

	// Runs frames until the state is a T, noting every label drawn on the way.
	T RunUntil<T>(List<string> seen = null) where T : rmIxlaTecState
	{
		// The cap is 30 * 400 = 12000 frames. Assert.IsType below fails if the state never
		// arrived.
		for (int i = 0; i < 30 * 400 && !(State() is T); i++)
		{
			EngineLoop.RunFrame();
			// Lines are collected before the state is checked again, so the frame that changed
			// state is kept too.
			seen?.AddRange(EngineLoop.LastFrame());
		}
		return Assert.IsType<T>(State());
	}

	rmIxlaTecStateInLevel StartStory(string difficulty = "EASY")
	{
		m_game = Boot(m_prefs);
		Click("UBERCOM 1101");
		Click(difficulty);
		// Waits out the countdown that follows the difficulty click.
		return RunUntil<rmIxlaTecStateInLevel>();
	}

	// Q is the game's own key that ends a round at once.
	rmIxlaTecStateInLevel SkipRounds(int n, List<string> seen = null)
	{
		for (int i = 0; i < n; i++)
		{
			Key(KeyCode.Q);
			// Waiting for both the completed screen and the next level means each pass advances
			// exactly one round.
			RunUntil<rmIxlaTecStateLevelCompleted>(seen);
			RunUntil<rmIxlaTecStateInLevel>(seen);
		}
		return (rmIxlaTecStateInLevel)State();
	}

	static rmDigitalShot Plant(rmDigitalShotSpawner spawner, int val, float y)
	{
		rmDigitalShot shot = new rmDigitalShotDecimal(new rmDigiFont(), 2, val);
		shot.SetData();
		// Already dropping at x 24 and the given height, so it can be hit at once.
		shot.m_mode = rmDigitalShot.Mode.Dropping;
		shot.m_pos = new Vector3(24, y, 0);
		((List<rmDigitalShot>)F(spawner, "m_activeList")).Add(shot);
		return shot;
	}

	[Fact]
	public void StoryPlaysFromTheMenuToTheWinScreen()
	{
		StartStory();
		Assert.Equal(2, m_game.GetCredits());
		Key(KeyCode.A);
		RunUntil<rmIxlaTecStateLevelCompleted>();
		// After A, the first round completes with 16 numbers, each counted as either a hit or a
		// miss.
		Assert.Equal(16, rmIxlaTecGameStats.m_levelHitCount + rmIxlaTecGameStats.m_levelMissCount);
		RunUntil<rmIxlaTecStateLevelCountdown>();
		RunUntil<rmIxlaTecStateInLevel>();
		// Level index 1 is the second round.
		Assert.Equal(1, rmIxlaTecDbase.Get().GetLevel());
		var seen = new List<string>();
		SkipRounds(6, seen);
		// After six skips, one more Q ends the last round, which leads to the win screen instead
		// of another level.
		Key(KeyCode.Q);
		RunUntil<rmIxlaTecStateGameWin>();
		Assert.Contains(seen, l => l.StartsWith("label DECIMAL TRAINING UNLOCKED"));
		// Three flags are set by the end: 2 | 4 | 8 = 14.
		Assert.Equal(2 | 4 | 8, rmIxlaTecGameStats.m_unlocks);
		Key(KeyCode.Escape);
		RunUntil<rmIxlaTecStateMainMenu>();
	}

	[Theory]
	[InlineData("EASY", rmIxlaTecDifficultyLevel.Easy, 0.85f)]
	[InlineData("HARD", rmIxlaTecDifficultyLevel.Hard, 1.15f)]
	public void RamFullEndsTheStoryAndGoesBackToTheMenu(string button, rmIxlaTecDifficultyLevel difficulty, float speed)
	{
		rmIxlaTecStateInLevel level = StartStory(button);
		rmDigitalShotSpawner spawner = (rmDigitalShotSpawner)F(level, "m_shotSpawner");
		// The speed modifier is 0.85 on Easy and 1.15 on Hard.
		Assert.Equal(speed, ((rmIxlaTecRoundData)F(level, "m_levelData")).m_speedModifier);
		// With no input, numbers pile up until RAM is full and the game ends.
		RunUntil<rmIxlaTecStateGameOver>();
		Assert.True(spawner.IsAtMaxRam());
		Assert.Equal(difficulty, rmIxlaTecGameStats.m_lastDifficulty);
		RunUntil<rmIxlaTecStateMainMenu>();
	}

	[Fact]
	public void ContinueSpendsACreditAndResumesTheStoryAtTheSavedRound()
	{
		StartStory();
		SkipRounds(1);
		// With no input after the skip, round index 1 runs on to game over.
		RunUntil<rmIxlaTecStateGameOver>();
		RunUntil<rmIxlaTecStateMainMenu>();
		// An arcade game in between leaves its own mode behind.
		Click("ARCADE");
		Click("EASY");
		RunUntil<rmIxlaTecStateGameOver>();
		RunUntil<rmIxlaTecStateMainMenu>();
		Click("UBERCOM 1101");
		Assert.Contains("button NEW GAME @70,400,500,80", EngineLoop.LastFrame());
		// CONTINUE 2 resumes level index 1. Credits go 3 at boot, 2 after the story, 1 after
		// arcade, and 0 after this Continue.
		Click("CONTINUE 2");
		Assert.Equal(0, m_game.GetCredits());
		rmIxlaTecStateInLevel level = RunUntil<rmIxlaTecStateInLevel>();
		Assert.Equal(1, rmIxlaTecDbase.Get().GetLevel());
		// GetType, unlike a cast, fails on any subclass, so the resumed story round must use the
		// plain spawner.
		Assert.Equal(typeof(rmDigitalShotSpawner), F(level, "m_shotSpawner").GetType());
	}

	// Round 3 is decimal: a hit on 5, 7, 11 or 13 collects a power-up.
	[Theory]
	[InlineData(5, "Ram Flush")]
	[InlineData(7, "Bus Flush")]
	[InlineData(11, "Slo Mo")]
	[InlineData(13, "Auto Fire")]
	public void PowerUpCollectedFiresOnUpArrow(int val, string title)
	{
		StartStory();
		// Two skips reach level index 2, the third round.
		rmIxlaTecStateInLevel level = SkipRounds(2);
		EngineLoop.RunFor(3);
		rmDigitalShotSpawner spawner = (rmDigitalShotSpawner)F(level, "m_shotSpawner");
		// The target 1 sits at height 40 and the power-up number at 60.
		rmDigitalShot target = Plant(spawner, 1, 40);
		Plant(spawner, val, 60);
		// Types val in binary: 11 is "1011", giving Right, Left, Right, Right.
		foreach (char c in Convert.ToString(val, 2))
			Key(c == '1' ? KeyCode.RightArrow : KeyCode.LeftArrow);
		Key(KeyCode.DownArrow);
		var irq = (rmIrqBonus[])F(level, "m_currIrq");
		Assert.Equal(title, irq[0].GetTitle());
		// RAM is raised by 40 first, so Ram Flush has something to bring below 30.
		if (val == 5)
			spawner.IncRam(40);
		EngineLoop.RunFrame();
		// Up fires the collected power-up and empties its slot.
		Key(KeyCode.UpArrow);
		Assert.Null(irq[0]);
		EngineLoop.RunFor(1);
		if (val == 5)
			Assert.True(spawner.GetRamLevel() < 30);
		else if (val == 11)
			Assert.True(spawner.IsSlowed());
		else
			Assert.True(target.m_killMe);
	}

	// A number lost to RAM stays on the list until the next frame: a MOV then must not hit it too.
	[Fact]
	public void NumberLostToRamCannotBeHit()
	{
		rmIxlaTecStateInLevel level = StartStory();
		EngineLoop.RunFor(3);
		// Right types a single 1. The 1 planted at height 95 is lost to RAM, so the Down counts
		// one miss and no hit.
		Key(KeyCode.RightArrow);
		Plant((rmDigitalShotSpawner)F(level, "m_shotSpawner"), 1, 95);
		Key(KeyCode.DownArrow);
		Assert.Equal(1, rmIxlaTecGameStats.m_levelMissCount);
		Assert.Equal(0, rmIxlaTecGameStats.m_levelHitCount);
	}

	[Fact]
	public void SavedStateIsBackAfterARestart()
	{
		StartStory();
		Key(KeyCode.A);
		RunUntil<rmIxlaTecStateLevelCountdown>();
		RunUntil<rmIxlaTecStateInLevel>();
		SkipRounds(2);
		RunUntil<rmIxlaTecStateGameOver>();
		// Taken before the restart, then compared with the saved Easy story best after it.
		int score = rmIxlaTecGameStats.m_score;
		m_game = Boot(m_prefs);
		// The restart brings back 2 credits (one spent on the story), flag 2, and last round 3.
		// CONTINUE 4 then offers that round counted from 1.
		Assert.Equal(2, m_game.GetCredits());
		Assert.Equal(2, rmIxlaTecGameStats.m_unlocks);
		Assert.Equal(3, rmIxlaTecGameStats.m_lastLevelPlayed);
		Assert.Equal(score, rmIxlaTecGameStats.m_hiScores[(int)rmLevelMode.Story, (int)rmIxlaTecDifficultyLevel.Easy].m_score);
		Click("UBERCOM 1101");
		Assert.Contains("button CONTINUE 4 @70,500,500,80", EngineLoop.LastFrame());
	}

	// A round's unlock code sets its training flag once, announced by a fly-in.
	[Theory]
	[InlineData(8, 2, 10, true)]
	[InlineData(4, 4, 4, false)]
	[InlineData(3, 0, 0, false)]
	public void CompletedRoundUnlocksByItsCode(int code, int before, int after, bool flyIn)
	{
		m_game = Boot(m_prefs);
		rmIxlaTecGameStats.m_unlocks = before;
		rmIxlaTecRoundData data = new rmIxlaTecRoundData(0);
		data.m_unlockCode = code;
		// Goes straight to the completed screen with round 0's data but the chosen unlock code.
		m_game.SetNextState(new rmIxlaTecStateLevelCompleted(data));
		var seen = new List<string>();
		// Code 8 on flags 2 gives 10 with a fly-in. Code 4, already set, stays 4 without one. Code
		// 3 from 0 leaves 0.
		RunUntil<rmIxlaTecStateLevelCountdown>(seen);
		Assert.Equal(after, rmIxlaTecGameStats.m_unlocks);
		Assert.Equal(flyIn, seen.Exists(l => l.Contains("TRAINING UNLOCKED")));
	}

	// The second tap's Began goes unseen behind the first's Ended, so its Ended reads as a drag.
	static Vector3 Drag(rmCubeMove cube, float x0, float y0, float x1, float y1)
	{
		EngineLoop.Tap(x0, y0);
		EngineLoop.RunFrame();
		EngineLoop.Tap(x1, y1);
		// Three frame steps let the cube apply the drag before its up vector is read.
		EngineLoop.RunFor(3 * EngineLoop.FrameStep);
		return cube.transform.up;
	}

	// The camera sits at the cube's depth, so a screen point is the drag's direction from the cube.
	[Fact]
	public void CubeTurnsWithASmallDragButNeverFlips()
	{
		EngineLoop.Reset();
		new GameObject("cam").AddComponent<Camera>();
		rmCubeMove cube = new GameObject("cube").AddComponent<rmCubeMove>();
		try
		{
			// Android makes the cube read taps. The finally block puts LinuxPlayer back so later
			// tests see the desktop platform.
			Application.platform = RuntimePlatform.Android;
			// A one-unit sideways drag tips up toward -x (x below -0.09) while y stays above 0.99.
			Vector3 up = Drag(cube, 0, -10, 1, -10);
			Assert.True(up.y > 0.99f && up.x < -0.09f);
			// A vertical drag must not flip the cube, so up stays near +y.
			up = Drag(cube, 0, -10, 0, 10);
			Assert.True(up.y > 0.99f);
		}
		finally
		{
			Application.platform = RuntimePlatform.LinuxPlayer;
		}
	}

	// Filled points light on the next update; a texture gets each point's 2x2 block, point 0 at
	// the right edge.
	[Fact]
	public void LedBoardShowsFilledPointsAndFitsThemInATexture()
	{
		m_game = Boot(m_prefs);
		GameObject go = new GameObject("board");
		go.AddComponent<ParticleSystem>();
		rmUiLedDisplay board = go.AddComponent<rmUiLedDisplay>();
		board.m_pixWidth = 4;
		board.m_pixHeight = 2;
		EngineLoop.RunFor(1);
		// On a 4x2 board, filling two points from (0,0) lights particle 1 within a tenth of a
		// second.
		board.Fill(0, 0, 2, Color.red);
		EngineLoop.RunFor(0.1f);
		Assert.True(((ParticleSystem.Particle[])F(board, "m_particles"))[1].color.r > 200);
		board.m_useTexture = true;
		Texture2D tex = new Texture2D(11, 5);
		// Point 0's 2x2 block lands at the right edge of the 11-wide texture, so pixel (10,1) is
		// red.
		board.UpdateTexture(tex);
		Assert.True(tex.GetPixel(10, 1).r > 0.8f);
		Assert.Equal(Color.green, tex.GetPixel(0, 4));
	}

	[Fact]
	public void TextTestDrawsOnTheRepaintAfterALayout()
	{
		EngineLoop.Reset();
		rm3dTextTest text = new GameObject("text").AddComponent<rm3dTextTest>();
		Event.current.type = (EventType)8; // Layout
		// OnGUI is private, so reflection calls it once in the Layout pass. The repaint in the
		// next frame must then draw the text.
		typeof(rm3dTextTest).GetMethod("OnGUI", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(text, null);
		EngineLoop.RunFrame();
		Assert.Contains(EngineLoop.LastFrame(), l => l.StartsWith("label 110010"));
	}

	[Fact]
	public void PixelGroupTakesItsTimeOnASecondMove()
	{
		EngineLoop.Reset();
		rmPixeGroup group = new rmPixeGroup(Vector3.zero, new Vector3[1], new int[] { 0 });
		// The first move reaches x 10 over one second, with Update called after each frame.
		group.MoveTo(new Vector3(10, 0, 0), 1);
		GameRun.RunUntil(() => group.m_pos.x == 10, group.Update);
		group.MoveTo(Vector3.zero, 1);
		EngineLoop.RunFrame();
		group.Update();
		// The one-second move back has run for only one frame, so x must still be above 9.
		Assert.True(group.m_pos.x > 9);
	}
}
