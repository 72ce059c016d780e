/*
 * Checks the Steam code against the Steamworks API: the beta overlay's grid of persona names, the
 * stats and achievements of a game won as the USA across a pause and a continue, and how
 * stored-stats and stored-achievement callbacks are filtered by game id. xUnit builds a new
 * instance for each test, so the constructor and Dispose set SteamAppId before each test and clear
 * it after. The static Open drains pending callbacks and resets stats, so nothing counted in one
 * test carries into the next.
 */
using System;
using Models;
using UnityEngine;
using Steamworks;
using Xunit;
using static TestWorld;

/// <summary>Steam: the beta overlay's grid, stats and achievements.</summary>
public class SteamTests : IDisposable
{
	/// <summary>
	/// Parsed below into the game id that a callback must carry to count as this game's.
	/// </summary>
	const string AppId = "480";

	/// <summary>Each test runs as Steam starts the game: with its app id.</summary>
	public SteamTests() { Environment.SetEnvironmentVariable("SteamAppId", AppId); }
	public void Dispose() { Environment.SetEnvironmentVariable("SteamAppId", null); }

	/// <summary>A fresh scene, Steam's queue drained and its stats cleared.</summary>
	static Host Open()
	{
		SteamAPI.RunCallbacks();
		// The true argument also clears achievements, so each unlock checked below starts from
		// locked.
		SteamUserStats.ResetAllStats(true);
		return TestWorld.Open();
	}

	[Fact]
	public void EachCellOfTheBetaGridShowsThePersonaName()
	{
		// The name is read while the scene opens, so clearing it in finally right after Open is
		// enough and keeps it out of other tests.
		Environment.SetEnvironmentVariable("STEAM_PERSONA_NAME", "Tester");
		try
		{
			TestWorld.Open();
		}
		finally
		{
			Environment.SetEnvironmentVariable("STEAM_PERSONA_NAME", null);
		}
		Transform grid = GameObject.Find("BetaOverlay").transform;
		// Four cells, each with a Text on its first child.
		Assert.Equal(4, grid.childCount);
		for (int i = 0; i < grid.childCount; i++)
			Assert.Equal("Tester", grid.GetChild(i).GetChild(0).GetComponent<UnityEngine.UI.Text>().text);
	}

	[Fact]
	public void AGameWonAsTheUsaIsCountedOnceThroughAContinueAndStoredAtItsEnd()
	{
		Host host = Open();
		host.Execute("start USA Russia");
		NationModel usa = Nation("USA");
		Give(usa, 1);
		Assert.True(usa.RequestRocketLaunch(null, Nation("Russia").Position, Nation("Russia")));
		host.Frame();
		// Nothing is counted during play: GetStat gives false until the stat has been set.
		Assert.False(SteamUserStats.GetStat("PLAYS_USA", out int _));
		// the app to the background and back, then the main menu's continue: the same game, no new play
		host.Execute("pause");
		host.Execute("pause false");
		host.Execute("send UICamera_iPhone SwitchMenu Main");
		host.Execute("click Do_Continue_");
		// The continue rebuilds the nations, so the USA is looked up again.
		usa = Nation("USA");

		// ICBM hits credited to the USA alliance are repeated until each of the two nations is
		// destroyed, which ends the game.
		foreach (string name in new[] { "Russia", "Ukraine" })
			while (!Nation(name).IsDestroyed)
				Nation(name).Hit(Weapon.WeaponType.ICBM, usa.Alliance);
		host.Frame();
		// Each stat is 1 even with a pause and a continue in between, so the play was counted once
		// and stored at the game's end.
		foreach (string stat in new[] { "PLAYS_USA", "WIN_USA", "TOTAL_PLAYS", "TOTAL_WINS", "TOTAL ROCKETS_FIRED" })
			Assert.True(SteamUserStats.GetStat(stat, out int n) && n == 1, stat);
		Assert.True(SteamUserStats.GetAchievement("FS_18_PLAY_AS_USA", out bool played) && played);
		Assert.True(SteamUserStats.GetAchievement("FS_19_WIN_AS_USA", out bool won) && won);
		// One win leaves the win-twice achievement locked.
		Assert.True(SteamUserStats.GetAchievement("FS_00_WIN_TWICE_USA", out bool twice) && !twice);
		Assert.True(TestWorld.Logged("StoreStats - success"));
		Assert.True(TestWorld.Logged("Achievement 'FS_19_WIN_AS_USA' unlocked!"));
	}

	[Theory]
	[InlineData(true, EResult.k_EResultInvalidParam, 10u, "StoreStats - some failed to validate", "Achievement 'A' progress callback, (3,10)")]
	[InlineData(true, EResult.k_EResultFail, 0u, "StoreStats - failed, k_EResultFail", "Achievement 'A' unlocked!")]
	[InlineData(false, EResult.k_EResultOK, 0u, null, null)]
	public void StoredCallbacksReachTheirHandlersForThisGameOnly(bool thisGame, EResult result, uint maxProgress, string statsLine, string achievementLine)
	{
		Open();
		// Any id other than the parsed app id must be ignored by both handlers.
		ulong gameId = thisGame ? ulong.Parse(AppId) : 12345UL;
		SteamAPI.QueueCallback(new UserStatsStored_t { m_nGameID = gameId, m_eResult = result });
		// maxProgress 10 makes the stored callback a progress report (3 of 10), while 0 makes it
		// an unlock.
		SteamAPI.QueueCallback(new UserAchievementStored_t { m_nGameID = gameId, m_rgchAchievementName = "A", m_nCurProgress = 3, m_nMaxProgress = maxProgress });
		// Both queued callbacks are delivered here, in the order they were queued.
		SteamAPI.RunCallbacks();
		if (thisGame)
		{
			Assert.True(TestWorld.Logged(statsLine));
			Assert.True(TestWorld.Logged(achievementLine));
		}
		else
		{
			Assert.False(TestWorld.Logged("StoreStats"));
			Assert.False(TestWorld.Logged("Achievement 'A'"));
		}
	}
}
