using System;
using System.Reflection;
using UnityEngine;
using Steamworks;
using Xunit;
using Ach = SteamStatsAndAchievements.Achievement;

/// <summary>Steam: the beta overlay's grid, stats and achievements (job 18).</summary>
public class SteamTests : IDisposable
{
	const string AppId = "480";

	/// <summary>Each test runs as Steam starts the game: with its app id.</summary>
	public SteamTests() { Environment.SetEnvironmentVariable("SteamAppId", AppId); }
	public void Dispose() { Environment.SetEnvironmentVariable("SteamAppId", null); }

	/// <summary>A fresh scene, Steam's queue drained and its stats cleared.</summary>
	static SteamStatsAndAchievements Open()
	{
		SteamAPI.RunCallbacks();
		SteamUserStats.ResetAllStats(true);
		TestWorld.Open();
		return SteamStatsAndAchievements.Instance;
	}

	[Fact]
	public void EachCellOfTheBetaGridShowsThePersonaName()
	{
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
		Assert.Equal(4, grid.childCount);
		for (int i = 0; i < grid.childCount; i++)
			Assert.Equal("Tester", grid.GetChild(i).GetChild(0).GetComponent<UnityEngine.UI.Text>().text);
	}

	[Fact]
	public void StoreStatsSendsOnlyAfterAnUnlock()
	{
		SteamStatsAndAchievements steam = Open();
		steam.m_win_usa = 3;
		steam.StoreStats();
		SteamAPI.RunCallbacks();
		Assert.False(SteamUserStats.GetStat("WIN_USA", out int _));
		Assert.False(TestWorld.Logged("StoreStats"));

		SteamStatsAndAchievements.Achievement_t won = steam.AchievementsData[(int)Ach.FS_19_WIN_AS_USA];
		typeof(SteamStatsAndAchievements).GetMethod("UnlockAchievement", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(steam, new object[] { won });
		Assert.True(won.m_bAchieved);
		Assert.True(SteamUserStats.GetAchievement("FS_19_WIN_AS_USA", out bool achieved) && achieved);
		steam.StoreStats();
		SteamAPI.RunCallbacks();
		Assert.True(SteamUserStats.GetStat("WIN_USA", out int wins));
		Assert.Equal(3, wins);
		Assert.True(TestWorld.Logged("StoreStats - success"));
		Assert.True(TestWorld.Logged("Achievement 'FS_19_WIN_AS_USA' unlocked!"));

		// Stored: nothing more to send until the next unlock.
		steam.m_win_usa = 4;
		steam.StoreStats();
		SteamUserStats.GetStat("WIN_USA", out wins);
		Assert.Equal(3, wins);
	}

	[Theory]
	[InlineData(true, EResult.k_EResultOK, 0u, "StoreStats - success", "Achievement 'A' unlocked!")]
	[InlineData(true, EResult.k_EResultInvalidParam, 10u, "StoreStats - some failed to validate", "Achievement 'A' progress callback, (3,10)")]
	[InlineData(true, EResult.k_EResultFail, 0u, "StoreStats - failed, k_EResultFail", "Achievement 'A' unlocked!")]
	[InlineData(false, EResult.k_EResultOK, 0u, null, null)]
	public void StoredCallbacksReachTheirHandlersForThisGameOnly(bool thisGame, EResult result, uint maxProgress, string statsLine, string achievementLine)
	{
		Open();
		ulong gameId = thisGame ? ulong.Parse(AppId) : 12345UL;
		SteamAPI.QueueCallback(new UserStatsStored_t { m_nGameID = gameId, m_eResult = result });
		SteamAPI.QueueCallback(new UserAchievementStored_t { m_nGameID = gameId, m_rgchAchievementName = "A", m_nCurProgress = 3, m_nMaxProgress = maxProgress });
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
