// Stand-in for Steamworks.NET (the Steam client API): the persona name comes from the environment
// (STEAM_PERSONA_NAME, else "Player"), the app id from SteamAppId or steam_appid.txt, user stats and
// achievements are kept in memory, and callbacks are queued and delivered on SteamAPI.RunCallbacks
// to what Callback<T>.Create registered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Steamworks
{
	public enum EResult
	{
		k_EResultOK = 1,
		k_EResultFail = 2,
		k_EResultInvalidParam = 8,
	}

	public struct AppId_t
	{
		public uint m_AppId;

		public AppId_t(uint value) { m_AppId = value; }

		public override string ToString() { return m_AppId.ToString(); }
	}

	public struct CGameID
	{
		public ulong m_GameID;

		public CGameID(AppId_t appId) { m_GameID = appId.m_AppId; }

		public static explicit operator ulong(CGameID that) { return that.m_GameID; }
		public override string ToString() { return m_GameID.ToString(); }
	}

	public struct GameOverlayActivated_t
	{
	}

	public struct UserStatsReceived_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserStatsStored_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserAchievementStored_t
	{
		public ulong m_nGameID;
		public string m_rgchAchievementName;
		public uint m_nCurProgress;
		public uint m_nMaxProgress;
	}

	public static class SteamAPI
	{
		private static readonly Queue<Action> pending = new Queue<Action>();

		/// <summary>Delivers every queued callback to the callbacks registered for its type.</summary>
		public static void RunCallbacks()
		{
			while (true)
			{
				Action deliver;
				lock (pending)
				{
					if (pending.Count == 0)
						return;
					deliver = pending.Dequeue();
				}
				deliver();
			}
		}

		/// <summary>Queues a callback for the next RunCallbacks (the host may post e.g. GameOverlayActivated_t).</summary>
		public static void QueueCallback<T>(T data)
		{
			lock (pending)
				pending.Enqueue(() => Callback<T>.Dispatch(data));
		}
	}

	/// <summary>A registered handler for callbacks of type T.</summary>
	public class Callback<T> : IDisposable
	{
		public delegate void DispatchDelegate(T param);

		private static readonly List<Callback<T>> registered = new List<Callback<T>>();
		private readonly DispatchDelegate func;

		public Callback(DispatchDelegate func)
		{
			this.func = func;
			Register();
		}

		public static Callback<T> Create(DispatchDelegate func)
		{
			return new Callback<T>(func);
		}

		public void Register()
		{
			lock (registered)
				if (!registered.Contains(this))
					registered.Add(this);
		}

		public void Unregister()
		{
			lock (registered)
				registered.Remove(this);
		}

		public void Dispose()
		{
			Unregister();
		}

		internal static void Dispatch(T data)
		{
			Callback<T>[] targets;
			lock (registered)
				targets = registered.ToArray();
			foreach (var callback in targets)
				callback.func(data);
		}
	}

	public static class SteamFriends
	{
		public static string GetPersonaName()
		{
			string name = Environment.GetEnvironmentVariable("STEAM_PERSONA_NAME");
			return string.IsNullOrEmpty(name) ? "Player" : name;
		}
	}

	public static class SteamUtils
	{
		/// <summary>The app id as Steam gives it to a started game: SteamAppId, else steam_appid.txt, else 0.</summary>
		public static AppId_t GetAppID()
		{
			string text = Environment.GetEnvironmentVariable("SteamAppId");
			if (string.IsNullOrEmpty(text) && File.Exists("steam_appid.txt"))
				text = File.ReadAllText("steam_appid.txt").Trim();
			uint id;
			return new AppId_t(uint.TryParse(text, out id) ? id : 0u);
		}
	}

	/// <summary>The user's stats and achievements, kept in memory.</summary>
	public static class SteamUserStats
	{
		private static readonly object sync = new object();
		private static readonly Dictionary<string, int> intStats = new Dictionary<string, int>();
		private static readonly HashSet<string> achieved = new HashSet<string>();
		private static readonly List<string> unstoredAchievements = new List<string>();

		private static ulong GameId
		{
			get { return (ulong)new CGameID(SteamUtils.GetAppID()); }
		}

		public static bool SetStat(string pchName, int nData)
		{
			lock (sync)
				intStats[pchName] = nData;
			return true;
		}

		public static bool GetStat(string pchName, out int pData)
		{
			lock (sync)
				return intStats.TryGetValue(pchName, out pData);
		}

		public static bool SetAchievement(string pchName)
		{
			lock (sync)
			{
				if (achieved.Add(pchName))
					unstoredAchievements.Add(pchName);
			}
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			lock (sync)
				pbAchieved = achieved.Contains(pchName);
			return true;
		}

		/// <summary>Host: the stats held that are not 0, then the achievements, as two lines.</summary>
		public static string[] Held()
		{
			lock (sync)
				return new[] { "stats: " + string.Join(", ", intStats.Where(s => s.Value != 0).Select(s => s.Key + " " + s.Value)), "achievements: " + string.Join(", ", achieved) };
		}

		/// <summary>Clears the stats, and the achievements too when asked (tests start clean with it).</summary>
		public static bool ResetAllStats(bool bAchievementsToo)
		{
			lock (sync)
			{
				intStats.Clear();
				if (bAchievementsToo)
				{
					achieved.Clear();
					unstoredAchievements.Clear();
				}
			}
			return true;
		}

		/// <summary>
		/// Stores the stats: queues UserStatsStored_t, and UserAchievementStored_t for each
		/// achievement set since the last store.
		/// </summary>
		public static bool StoreStats()
		{
			string[] newlyAchieved;
			lock (sync)
			{
				newlyAchieved = unstoredAchievements.ToArray();
				unstoredAchievements.Clear();
			}
			ulong gameId = GameId;
			SteamAPI.QueueCallback(new UserStatsStored_t { m_nGameID = gameId, m_eResult = EResult.k_EResultOK });
			foreach (var name in newlyAchieved)
				SteamAPI.QueueCallback(new UserAchievementStored_t { m_nGameID = gameId, m_rgchAchievementName = name });
			return true;
		}
	}
}
