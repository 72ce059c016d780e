using System;
using System.Collections.Generic;
using System.IO;
using Models;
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

	/// <summary>
	/// The scene opened and a game started through the menus (the host's start), the human's alliance
	/// first; the super weapons named are chosen on the selection screen before.
	/// </summary>
	public static Host Start(string alliances, params string[] weapons)
	{
		Host host = Open();
		if (weapons.Length > 0)
			host.Execute("send UICamera_iPhone SwitchMenu Select_1d");
		foreach (string w in weapons)
			host.Execute("click SW_" + w);
		host.Execute("start " + alliances);
		return host;
	}

	/// <summary>
	/// USA against Brasil, all in one pact (no rockets at USA), with the stealth bomber and the
	/// infiltrators unless other weapons are named; a second played.
	/// </summary>
	public static Host Truce(params string[] weapons)
	{
		Host host = Start("USA Brasil", weapons.Length > 0 ? weapons : new[] { "STEALTHBOMBER", "INFILTRATORS" });
		NAP.NAPManager2.Instance.MakePact(Shell.Instance.Game.GetAlliancesList().ToArray());
		host.Wait(1f);
		return host;
	}

	/// <summary>The human's alliance; an alliance and a nation of the game, by name.</summary>
	public static AllianceModel Human => Shell.Instance.Game.GetPlayerAlliance();
	public static AllianceModel Alliance(UsedAlliances.AllianceName name) => Shell.Instance.Game.GetAlliancesList().Find(a => a.Name == name);
	public static NationModel Nation(string name) => GameObject.Find(name).GetComponent<NationView>().GetModel();

	/// <summary>The status line of a HUD button.</summary>
	public static string Status(string button) => GameObject.Find(button).transform.Find("Status").GetComponent<tk2dTextMesh>().text;

	/// <summary>The text of a key in the language shown.</summary>
	public static string Text(string key) => Localization.LocalizationManager.getLocalizedString(key, "---");

	/// <summary>Rockets into the nation's arsenal as if built.</summary>
	public static void Give(NationModel nation, int count, Weapon.WeaponType type = Weapon.WeaponType.Cruise)
	{
		for (int i = 0; i < count; i++)
		{
			nation.Arsenal.QueueBuild(type);
			nation.Arsenal.Tick(100f);
		}
		AI.DecisionMap.Instance.Recount();
	}

	/// <summary>Research steps through the four branches in turn; 28 fill the tree.</summary>
	public static void ResearchTree(AI.TechTree tree)
	{
		for (int i = 0; i < 28; i++)
			tree.UpdateResearch((AI.TechTree.Branches)(i % 4));
	}
}
