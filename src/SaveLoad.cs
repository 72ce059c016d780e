using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Models;
using FirstStrike.Player;
using Assets.scripts.SaveLoad.Surrogates;

/// <summary>
/// Saved games: a SaveData written with BinaryFormatter to a file a slot under
/// Application.persistentDataPath. Slot CONTINUE_SLOT keeps the game to continue, written when the
/// app pauses, loses focus or quits; the menus save and load slot 2.
/// </summary>
public static class SaveLoad {
	public const int CONTINUE_SLOT = 0;

	/// <summary>
	/// Which ISaveLoad types run their Load while a file is read. A load reads the file twice:
	/// first with PlayerSelection alone, whose Load starts the saved game again, then with every
	/// other type, which fill the game that now exists.
	/// </summary>
	private enum Phase { Selection, Game }

	public static string GetSavePath(int slot) {
		return Path.Combine(Application.persistentDataPath, "savegame" + slot + ".dat");
	}

	public static bool HasSaveGame(int slot) {
		return File.Exists(GetSavePath(slot));
	}

	/// <summary>
	/// A NaN totaltime stands for the time played so far.
	/// </summary>
	public static void Save(int slot, float totaltime) {
		if (!IsGameRunning()) {
			Debug.Log("SaveLoad: no game running, nothing saved in slot " + slot);
			return;
		}

		SaveData data = Collect(float.IsNaN(totaltime) ? Shell.Instance.Game.TotalTime : totaltime);
		using (FileStream stream = File.Create(GetSavePath(slot))) {
			CreateFormatter(Phase.Game).Serialize(stream, data);
		}
		Debug.Log("SaveLoad: game saved in slot " + slot + ": " + Describe());
	}

	public static void SaveForContinue(float totaltime) {
		Save(CONTINUE_SLOT, totaltime);
	}

	public static void Continue() {
		Load(CONTINUE_SLOT);
	}

	public static void Load(int slot) {
		byte[] bytes = File.ReadAllBytes(GetSavePath(slot));
		Debug.Log("SaveLoad: loading slot " + slot);
		SaveLoadUtil.BeforeLoadCleanUp();
		Read(bytes, Phase.Selection);
		SaveData data = Read(bytes, Phase.Game);
		SaveLoadUtil.ReadPaintAndRequests(data);

		foreach (SaveLoadMetaInfo.SWMMInfo info in SaveLoadMetaInfo.swmms) {
			AllianceModel alliance = SaveLoadUtil.GetAllianceByName(info.alliance);
			alliance.SuperWeaponManager.afterLoad(info);
		}
		Shell.Instance.Game.GameLoaded();

		Debug.Log("SaveLoad: game loaded from slot " + slot + " (played " + data.totaltime + " s): " + Describe());
	}

	private static bool IsGameRunning() {
		if (Shell.Instance == null || Shell.Instance.Game == null) {
			return false;
		}
		return Shell.Instance.Game.IsRunning || Shell.Instance.Game.Status == GameModel.GameStatus.Paused;
	}

	private static SaveData Collect(float totaltime) {
		GameModel game = Shell.Instance.Game;
		SaveData data = new SaveData();
		data.alliances = new List<AllianceModel>(game.GetAlliancesList());
		data.nations = data.alliances.SelectMany(a => a.Nations).ToList();
		data.decisionMap = AI.DecisionMap.Instance;
		data.rocketMap = AI.RocketMap.Instance;
		data.napManager = NAP.NAPManager2.Instance;
		SaveLoadUtil.WritePaintAndRequests(data);
		data.gameModel = game;
		data.totaltime = totaltime;
		data.camera = FindInScene<TBOrbitMod>("Main Camera");
		data.hc = FindInScene<HighlightController>("Do_NewHighlight_");
		data.fsc = FindInScene<FirstStrikeController>("Do_NewFirstStrike_");
		foreach (SuperWeaponController swc in UnityEngine.Object.FindObjectsOfType<SuperWeaponController>()) {
			if (swc.SlotInt == 0) {
				data.swc0 = swc;
			} else {
				data.swc1 = swc;
			}
		}
		return data;
	}

	/// <summary>
	/// For the log: each alliance with its tech levels, its nations' hit points and rockets.
	/// </summary>
	private static string Describe() {
		return string.Join("; ", Shell.Instance.Game.GetAlliancesList().Select(a => a.Name + (a.IsHuman ? " (human)" : "")
			+ " tech " + string.Join(",", Enum.GetValues(typeof(AI.TechTree.Branches)).Cast<AI.TechTree.Branches>().Select(b => a.GetTechTree().GetLevel(b)))
			+ ", " + string.Join(", ", a.Nations.Select(n => n.NationName + " " + n.HitPoints + " hp " + n.Arsenal.NumWeaponsTotal + " rockets"))));
	}

	private static T FindInScene<T>(string name) where T : Component {
		GameObject go = GameObject.Find(name);
		return go != null ? go.GetComponent<T>() : null;
	}

	private static SaveData Read(byte[] bytes, Phase phase) {
		using (MemoryStream stream = new MemoryStream(bytes)) {
			return (SaveData)CreateFormatter(phase).Deserialize(stream);
		}
	}

	private static BinaryFormatter CreateFormatter(Phase phase) {
		StreamingContext context = new StreamingContext(StreamingContextStates.All);
		SurrogateSelector selector = new SurrogateSelector();
		selector.AddSurrogate(typeof(Vector3), context, new Vector3SerializationSurrogate());
		selector.AddSurrogate(typeof(Color), context, new ColorSerializationSurrogate());
		selector.AddSurrogate(typeof(Quaternion), context, new QuaternionSerializationSurrogate());
		selector.AddSurrogate(typeof(Texture2D), context, new Texture2DSerializationSurrogate());

		foreach (Type type in typeof(SaveLoad).Assembly.GetTypes()) {
			if (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters) {
				continue;
			}
			ISerializationSurrogate surrogate;
			if (typeof(Weapon).IsAssignableFrom(type)) {
				surrogate = new MissileSerializationSurrogate();
			} else if (typeof(ISaveLoad).IsAssignableFrom(type)) {
				surrogate = (ISerializationSurrogate)Activator.CreateInstance(typeof(SaveLoadSerializationSurrogate<>).MakeGenericType(type));
			} else {
				continue;
			}
			bool loads = phase == Phase.Game ? type != typeof(PlayerSelection) : type == typeof(PlayerSelection);
			selector.AddSurrogate(type, context, loads ? surrogate : new NoLoadSurrogate(surrogate));
		}

		BinaryFormatter formatter = new BinaryFormatter();
		formatter.SurrogateSelector = selector;
		formatter.Context = context;
		return formatter;
	}

	/// <summary>
	/// Saves as the surrogate it wraps does, but reads without running the type's Load.
	/// </summary>
	private sealed class NoLoadSurrogate : ISerializationSurrogate {
		private readonly ISerializationSurrogate inner;

		public NoLoadSurrogate(ISerializationSurrogate inner) {
			this.inner = inner;
		}

		public void GetObjectData(object obj, SerializationInfo info, StreamingContext context) {
			inner.GetObjectData(obj, info, context);
		}

		public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector) {
			return obj;
		}
	}
}
