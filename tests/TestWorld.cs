using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The Unity stand-in is one world per process: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Opens the example's scene afresh for a test: a clean world, its own persistent-data folder, the
/// scene built as the host builds it, and Shell's start run by the first frame.
/// </summary>
public static class TestWorld
{
	/// <summary>Every line the game logged since the world was opened.</summary>
	public static readonly List<string> Log = new List<string>();

	static TestWorld()
	{
		Debug.LogMessage += line => { lock (Log) Log.Add(line); };
	}

	public static Host Open(bool pad = false, bool keepData = false)
	{
		EngineLoop.ResetWorld();
		if (!keepData)
		{
			string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", dir);
		}
		FirstStrike.Player.PlayerSelection.Instance.Reset();
		Models.UsedAlliances.GetInstance().Reset();
		NAP.NAPManager2.Instance.Reset();
		lock (Log) Log.Clear();
		Scene.SetScreen(pad);
		Scene.Build();
		InControl.InputManager.Setup();
		Host host = new Host(TextWriter.Null);
		host.Frame();
		return host;
	}

	/// <summary>A key pressed and let go, a frame each.</summary>
	public static void Press(Host host, string key)
	{
		host.Execute("key " + key + " down");
		host.Execute("key " + key + " up");
	}

	public static bool Logged(string part)
	{
		lock (Log) return Log.Exists(l => l.Contains(part));
	}
}
