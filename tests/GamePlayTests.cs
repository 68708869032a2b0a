/*
 * Drives the booted game through its menu, arcade, training and pause screens with simulated keys
 * and button clicks. After each step it checks the current state, stats and drawn labels. The
 * current state is read by reflection from the game's m_currState field. Each test begins with
 * Boot from GameRun, which resets the engine loop and the saved stats, so a test sees earlier
 * saved data only when it saves and boots again on the same prefs folder. Two tests build or load
 * level tables from the resources folder and compare them with what the database hands back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using static GameRun;

// The start, arcade, training and pause, played with the host's keys and clicks on the scene it builds.
public class GamePlayTests
{
	/// <summary>
	/// Reads the m_currState field through GameRun.F, which also searches base classes, so the
	/// field may be declared on any ancestor of the game class.
	/// </summary>
	static rmIxlaTecState State(rmIxlaTecGame game) { return (rmIxlaTecState)F(game, "m_currState"); }

	static bool Shown(string line) { return EngineLoop.LastFrame().Exists(l => l.StartsWith(line + " @")); }

	[Fact]
	public void StartShowsTheMenuAndEscapeGoesBackEachTime()
	{
		// Boot has already run two seconds of frames, so the main menu's buttons are drawn by the
		// time they are checked.
		rmIxlaTecGame game = Boot();
		foreach (string b in new[] { "ARCADE", "UBERCOM 1101", "HI SCORES", "TRAINING", "HELP" })
			Assert.True(Shown("button " + b));
		// Escape during the fade to HELP is not spent on the menu being left (it used to quit).
		EngineLoop.ClickButton("HELP");
		// One frame lets the click start the fade, so the Escape below arrives while the
		// transition is still running.
		EngineLoop.RunFrame();
		Key(KeyCode.Escape, 2);
		Assert.False(EngineLoop.Quit);
		Assert.True(Shown("label HOW TO PLAY"));
		Click("Credits");
		Assert.IsType<rmIxlaTecStateCredits>(State(game));
		Assert.True(game.m_displaysCredit.activeSelf);
		Key(KeyCode.Escape);
		Assert.True(Shown("button Credits"));
		// One Escape with a two-second wait takes HELP back to the main menu.
		Key(KeyCode.Escape, 2);
		Assert.IsType<rmIxlaTecStateMainMenu>(State(game));
		Click("TRAINING");
		Assert.True(Shown("button BINARY") && Shown("button ASCII TABLE"));
		Click("ASCII TABLE");
		Assert.IsType<rmIxlaTecStateTable>(State(game));
		Assert.True(game.m_displaysTable.activeSelf);
		// From the ASCII table a single Escape returns straight to the main menu and hides the
		// table display.
		Key(KeyCode.Escape, 2);
		Assert.IsType<rmIxlaTecStateMainMenu>(State(game));
		Assert.False(game.m_displaysTable.activeSelf);
		// Escape on the main menu itself is the one that quits.
		Key(KeyCode.Escape);
		Assert.True(EngineLoop.Quit);
	}

	[Fact]
	public void ArcadePlaysAnInfiniteLevelToGameOverWithItsTime()
	{
		rmIxlaTecGame game = Boot();
		Click("ARCADE");
		// A one-second wait is enough here, since the level follows the click directly.
		Click("HARD", 1);
		// No countdown: the level comes straight after, from LevelData_infinite.csv.
		rmIxlaTecState level = State(game);
		Assert.IsType<rmIxlaTecStateInLevel>(level);
		Assert.Equal("ARCADE1", ((rmIxlaTecRoundData)F(level, "m_levelData")).m_name);
		// The arcade start has spent one credit, leaving two.
		Assert.Equal(2, game.GetCredits());
		// No keys are pressed, so the round runs until the game ends by itself.
		RunUntil(() => State(game) is rmIxlaTecStateGameOver);
		int secs = (int)rmIxlaTecGameStats.m_secondsLasted;
		Assert.True(secs > 10);
		// The Hard arcade best equals the seconds lasted cut to a whole number. For example, 37.8
		// seconds stores 37.
		Assert.Equal(secs, rmIxlaTecGameStats.m_hiScores[(int)rmLevelMode.Arcade, (int)rmIxlaTecDifficultyLevel.Hard].m_score);
		Key(KeyCode.Escape, 1);
		Assert.IsType<rmIxlaTecStateMainMenu>(State(game));
	}

	// The unlock comes as the game gives it: the level row carrying the code sets its flag, the
	// game saves, and the next start reads it back. The player types each clue as it shows.
	[Theory]
	[InlineData("BINARY", rmLevelMode.TrainingBinary, -1)]
	[InlineData("DECIMAL", rmLevelMode.TrainingDecimal, 2)]
	[InlineData("HEXIDECIMAL", rmLevelMode.TrainingHex, 4)]
	[InlineData("ASCII", rmLevelMode.TrainingAscii, 6)]
	public void TrainingRoundPlaysItsCluesAndSpendsNoCredit(string mode, rmLevelMode levelMode, int unlockRow)
	{
		rmIxlaTecGame game = Boot();
		// Row -1 marks BINARY, which needs no unlock. Other rows set the database to the row
		// carrying the code, OR its flag into the stats, save, and boot again on the same prefs
		// folder, so the flag has to come back from storage.
		if (unlockRow >= 0)
		{
			rmIxlaTecDbase db = rmIxlaTecDbase.Get();
			db.SetLevel(unlockRow);
			rmIxlaTecGameStats.m_unlocks |= db.GetUnlockFlagFromId(db.GetLevelUnlockCode());
			game.SaveGame();
			game = Boot(EngineLoop.PrefsFolder);
		}
		Click("TRAINING");
		// Takes each button's text from lines like "button BINARY @x,y,w,h": the characters after
		// "button " up to " @".
		string[] buttons = EngineLoop.LastFrame().Where(l => l.StartsWith("button ")).Select(l => l.Substring(7, l.IndexOf(" @") - 7)).ToArray();
		// Distinct collapses BINARY's list to two buttons, BINARY and ASCII TABLE. Every other
		// mode shows three.
		Assert.Equal(new[] { "BINARY", mode, "ASCII TABLE" }.Distinct(), buttons);
		int credits = game.GetCredits();
		Click(mode, 1);
		rmIxlaTecState round = State(game);
		Assert.IsType<rmIxlaTecStateInTrainingLevel>(round);
		Assert.Equal(levelMode, rmIxlaTecGameStats.m_lastLevelMode);
		rmDigitalShotSpawner spawner = (rmDigitalShotSpawner)F(round, "m_shotSpawner");
		// ASCII is played for one clue per letter, 26. The others are played for two clues.
		int shots = mode == "ASCII" ? 26 : 2;
		for (int i = 0; i < shots; i++)
		{
			// Waits for a falling number, then runs one more frame before reading the round's
			// binary string.
			RunUntil(() => spawner.GetLowestShot() != null);
			EngineLoop.RunFrame();
			// Each '1' becomes a right arrow and each '0' a left arrow, so "101" is Right, Left,
			// Right. Down then submits the typed bits.
			foreach (char c in (string)F(round, "m_lastStringBinVal"))
				Key(c == '1' ? KeyCode.RightArrow : KeyCode.LeftArrow);
			Key(KeyCode.DownArrow);
		}
		Assert.Equal(shots, rmIxlaTecGameStats.m_levelShotCount);
		Assert.Equal(0, rmIxlaTecGameStats.m_levelShotMissCount);
		// ASCII has run out of letters and ends by itself; the others are left with Escape.
		if (mode != "ASCII")
			Key(KeyCode.Escape);
		EngineLoop.RunFor(2);
		Assert.IsType<rmIxlaTecStateMainMenu>(State(game));
		// Training spends nothing, so the credit count matches the one taken before the round.
		Assert.Equal(credits, game.GetCredits());
	}

	[Theory]
	[InlineData("ARCADE", "EASY", typeof(rmIxlaTecStateInLevel))]
	[InlineData("UBERCOM 1101", "NORMAL", typeof(rmIxlaTecStateLevelCountdown))]
	public void PauseResumesOrQuitsToTheMenu(string mode, string difficulty, Type paused)
	{
		rmIxlaTecGame game = Boot();
		Click(mode, 1);
		Click(difficulty, 1);
		// ARCADE enters the level at once, while UBERCOM 1101 is still counting down after one
		// second. That is why the expected paused state differs per mode.
		rmIxlaTecState state = State(game);
		Assert.IsType(paused, state);
		// The difficulty enum name, upper-cased, matches the button text: Normal becomes NORMAL.
		Assert.Equal(difficulty, rmIxlaTecGameStats.m_lastDifficulty.ToString().ToUpper());
		Key(KeyCode.Escape, 1);
		Assert.IsType<rmIxlaTecStatePause>(State(game));
		Assert.True(Shown("button Resume") && Shown("button Quit"));
		Click("Resume", 0.5f);
		// Resume must put back the very same state object, not a new one.
		Assert.Same(state, State(game));
		Key(KeyCode.Escape, 1);
		Click("Quit");
		Assert.IsType<rmIxlaTecStateMainMenu>(State(game));
		// Quitting leaves no pushed states on the stack.
		Assert.Empty((Stack<rmIxlaTecState>)F(game, "m_stateStack"));
	}

	// Round 64 has none of the six bits the countdown speaks; it shows no digits and goes on.
	[Fact]
	public async Task CountdownOfRound64EndsInsteadOfHanging()
	{
		rmIxlaTecGame game = Boot();
		string[] rows = File.ReadAllLines(Path.Combine(EngineLoop.ResourcesFolder, "LevelData.csv"));
		string table = Path.Combine(Directory.CreateTempSubdirectory("levels").FullName, "Levels64.csv");
		// Keeps the header and first data row, then adds 63 more copies of that row: 64 data rows,
		// so level 63 is round 64.
		File.WriteAllLines(table, rows.Take(2).Concat(Enumerable.Repeat(rows[1], 63)));
		rmIxlaTecDbase.Get().LoadLevelTable(table);
		rmIxlaTecDbase.Get().SetLevel(63);
		game.SetNextState(new rmIxlaTecStateLevelCountdown());
		// Runs on a worker task, so a countdown that never ends fails the test after 20 seconds
		// instead of blocking the whole run.
		Task run = Task.Run(() => EngineLoop.RunFor(1));
		Assert.Same(run, await Task.WhenAny(run, Task.Delay(20000)));
		// The countdown state is still current after one second, but the frames did complete.
		Assert.IsType<rmIxlaTecStateLevelCountdown>(State(game));
	}

	[Fact]
	public void LevelRowsReachTheRoundDataAndIncLevelWrapsToZero()
	{
		Boot();
		rmIxlaTecDbase db = rmIxlaTecDbase.Get();
		db.LoadLevelTable("LevelData.csv");
		string[] rows = File.ReadAllLines(Path.Combine(EngineLoop.ResourcesFolder, "LevelData.csv"));
		// A type's position in this array is its number, so "hex" is 3.
		string[] types = { "bin", "oct", "dec", "hex", "ascii", "end" };
		for (int i = 1; i < rows.Length; i++)
		{
			string[] v = rows[i].Split(',');
			// File row i is round i-1, because row 0 is the header.
			rmIxlaTecRoundData d = new rmIxlaTecRoundData(i - 1);
			Assert.Equal(v[0], d.m_name);
			Assert.Equal(Array.IndexOf(types, v[1]), (int)d.m_type);
			// Columns 2 to 5, 9 and 11 are floats, parsed with the invariant culture so "." reads
			// as the decimal point on any machine. The remaining columns are ints.
			Assert.Equal(new[] { 2, 3, 4, 5, 9, 11 }.Select(k => float.Parse(v[k], CultureInfo.InvariantCulture)),
				new[] { d.m_minSpeed, d.m_maxSpeed, d.m_minSpawnTime, d.m_maxSpawnTime, d.m_timeLeft, d.m_maxRam });
			// The digit cap is read from the database's current level, which IncLevel at the end
			// of the previous pass has moved onto this row.
			Assert.Equal(new[] { 6, 7, 8, 10, 12, 13 }.Select(k => int.Parse(v[k])),
				new[] { d.m_minDigits, d.m_maxDigits, d.m_columns, d.m_digitsLeft, d.m_unlockCode, db.GetLevelDigitValueCap() });
			// IncLevel returns the new level and wraps after the last row. With 10 data rows, the
			// tenth call gives 0.
			Assert.Equal(i < rows.Length - 1 ? i : 0, db.IncLevel());
		}
	}
}
