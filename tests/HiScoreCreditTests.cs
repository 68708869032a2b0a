using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using static GameRun;

// Hi-scores against the server stand-in, credits and the ad path, the licence check: each played
// through the scene the host builds.
public class HiScoreCreditTests : IClassFixture<RankServerFixture>, IDisposable
{
	string m_url;

	public HiScoreCreditTests(RankServerFixture server) { m_url = server.m_url; }

	public void Dispose() { NoServer.Set(); }

	static bool Shown(string s) { return EngineLoop.LastFrame().Exists(l => l.Contains(s)); }

	// Replies come on other threads, so real time passes between frames too.
	static void RunUntil(Func<bool> cond, int sleep = 5) { GameRun.RunUntil(cond, () => Thread.Sleep(sleep)); }

	void PlayArcadeToGameOver(rmIxlaTecGame game)
	{
		Click("ARCADE");
		Click("EASY");
		RunUntil(() => F(game, "m_currState") is rmIxlaTecStateGameOver, 0);
	}

	[Fact]
	public void GameOverShowsTheRankAndHiScoresListTheGame()
	{
		rmIxlaTecGame game = Boot(serverUrl: m_url);
		PlayArcadeToGameOver(game);
		object over = F(game, "m_currState");
		RunUntil(() => "1ST" == (string)F(over, "m_strRank"));
		EngineLoop.RunFor(25);
		Click("HI SCORES");
		RunUntil(() => Shown("label YOU RANK 1ST") && Shown("label Arcade"));
		Assert.True(Shown("label " + rmUtil.GetTimeString((int)rmIxlaTecGameStats.m_secondsLasted) + " "));
	}

	// Six story rows: the table ends above the arcade table instead of running into it.
	[Fact]
	public void StoryTableStaysAboveTheArcadeTable()
	{
		rmIxlaTecGame game = Boot();
		rmUiHiScores hi = new rmUiHiScores(game, false, null);
		string row = "{\"rank\":1,\"gametype\":\"story\",\"hit\":5,\"acc\":50,\"diff\":0,\"score\":9}";
		hi.RankingCallBack("{\"success\":\"true\",\"message\":\"RankList\",\"data\":{\"list\":[" + string.Join(",", Enumerable.Repeat(row, 6)) + "]}}");
		hi.ArcadeRankingCallBack("{\"success\":\"true\",\"message\":\"RankList\",\"data\":{\"list\":[]}}");
		float arcadeHeader = 0, storyEnd = 0;
		for (rmUiObject o = hi.GetChild(); o != null; o = o.GetSibling())
			if (o is rmRankScore)
				storyEnd = Math.Max(storyEnd, o.GetPosY() + 150);
			else if (o is rmUiPanel)
				arcadeHeader = Math.Max(arcadeHeader, o.GetPosY());
		Assert.True(storyEnd > 900 && storyEnd <= arcadeHeader);
	}

	[Fact]
	public void ResetClearsThePlayersRecordOnTheServer()
	{
		Boot(serverUrl: m_url);
		// HI SCORES sends the local best, which the server keeps.
		rmIxlaTecGameStats.m_hiScores[(int)rmLevelMode.Story, 0].m_score = 77;
		Click("HI SCORES");
		RunUntil(() => Shown("label YOU RANK 1ST"));
		Click("RESET");
		Click("YES");
		RunUntil(() => Shown("label Arcade") && Shown("label UberCom 1101"));
		Assert.Equal(0, rmIxlaTecGameStats.m_hiScores[(int)rmLevelMode.Story, 0].m_score);
		EngineLoop.PressKey(KeyCode.Escape);
		EngineLoop.RunFor(2);
		Click("HI SCORES");
		RunUntil(() => Shown("label Arcade") && Shown("label UberCom 1101"));
		Assert.False(Shown("RANK"));
	}

	[Fact]
	public void WithNoServerHiScoresShowNoRowsAndTheGameGoesOn()
	{
		rmIxlaTecGame game = Boot(serverUrl: "http://127.0.0.1:" + RankServerFixture.FreePort() + "/");
		Click("HI SCORES");
		RunUntil(() => Shown("label Arcade") && Shown("label UberCom 1101"));
		Assert.False(Shown("RANK"));
		EngineLoop.PressKey(KeyCode.Escape);
		EngineLoop.RunFor(2);
		PlayArcadeToGameOver(game);
		EngineLoop.RunFor(25);
		Assert.True(Shown("button ARCADE"));
	}

	// Each game spends a credit; with none left GET CREDITS runs the ad's path and brings five.
	[Fact]
	public void GamesSpendCreditsAndGetCreditsAwardsFive()
	{
		rmIxlaTecGame game = Boot(serverUrl: m_url);
		foreach (string mode in new[] { "ARCADE", "ARCADE", "UBERCOM 1101" })
		{
			int credits = game.GetCredits();
			Click(mode);
			Click("EASY");
			Assert.Equal(credits - 1, game.GetCredits());
			EngineLoop.PressKey(KeyCode.Escape);
			EngineLoop.RunFor(2);
			Click("Quit", 3);
		}
		Assert.True(Shown("button GET CREDITS"));
		Assert.False(Shown("button ARCADE") || Shown("button UBERCOM 1101"));
		Click("GET CREDITS");
		Assert.Equal(5, PlayerPrefs.GetInt("CRD"));
		Assert.True(Shown("button ARCADE") && Shown("button UBERCOM 1101"));
		Assert.Equal(0, PlayerPrefs.GetInt("FullVersion"));
		Assert.False(game.HasFullVersion());
	}

	[Fact]
	public void LicenceCheckOnAndroidRunsAndIsRefused()
	{
		try
		{
			Application.platform = RuntimePlatform.Android;
			rmIxlaTecGame game = Boot(serverUrl: m_url);
			Assert.Equal(1, (int)F(game, "m_lvlCount"));
			EngineLoop.RunFor(90);
			// The check ran (one step) and was refused (another); a licensed answer gives 0.
			Assert.Equal(3, (int)F(game, "m_lvlCount"));
		}
		finally
		{
			Application.platform = RuntimePlatform.LinuxPlayer;
		}
	}
}
