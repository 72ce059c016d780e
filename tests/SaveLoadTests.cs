using System;
using System.Linq;
using System.Text;
using AI;
using Evdarel.Monetization;
using FirstStrike.Player;
using Models;
using UnityEngine;
using Xunit;

public class SaveLoadTests
{
	/// <summary>
	/// A game played a while: the human's rockets built, its research done and a super weapon
	/// researching, a first strike launched and the highlight cooling down; then paused with the
	/// pause menu open.
	/// </summary>
	static Host Played()
	{
		Host host = TestWorld.Open();
		PlayerSelection.Instance.ChosenWeapons = new[] { SuperWeaponTypes.SATELLITE, SuperWeaponTypes.STEALTHBOMBER };
		host.Execute("start USA Russia China");
		AllianceModel usa = TestWorld.Human;
		foreach (NationModel n in usa.Nations)
			for (int i = 0; i < NationArsenal.ROCKET_CAPACITY; i++)
				n.RequestBuild(null, Weapon.WeaponType.Cruise);
		foreach (TechTree.Branches b in Enum.GetValues(typeof(TechTree.Branches)))
			for (int i = 0; i < AISettings.MAX_TECH_LEVEL; i++)
				usa.GetTechTree().UpdateResearch(b);
		// The tree is full: the next step starts the research of the super weapon of slot 0.
		usa.GetTechTree().UpdateResearch(TechTree.Branches.RECON);
		host.Wait(21f);
		host.Execute("click Do_NewHighlight_");
		host.Execute("click Do_NewFirstStrike_");
		NationModel target = Shell.Instance.Game.GetAlliancesList().First(a => !a.IsHuman).Nations[0];
		UnityEngine.Object.FindObjectOfType<PlayerView>().HandleTap(target, target.Position);
		foreach (NationModel n in usa.Nations)
			n.RequestBuild(null, Weapon.WeaponType.Cruise);
		host.Wait(6f);
		host.Execute("send Game PauseGame");
		host.Execute("send UICamera_iPhone SwitchMenu Pause");
		return host;
	}

	/// <summary>What a save must bring back, coarse enough that the frame a click runs does not count.</summary>
	static string Snapshot()
	{
		var sb = new StringBuilder();
		PlayerSelection ps = PlayerSelection.Instance;
		sb.AppendLine(ps.AllianceName + " vs " + string.Join(",", ps.EnemyAllianceNameList) + " weapons " + string.Join(",", ps.ChosenWeapons)
			+ " used " + string.Join(",", UsedAlliances.GetInstance().Alliances));
		foreach (AllianceModel a in Shell.Instance.Game.GetAlliancesList())
		{
			TechTree t = a.GetTechTree();
			sb.AppendLine(a.Name + " human " + a.IsHuman + " " + a.GetPlayer().GetType().Name + " capital " + a.Capital?.NationName
				+ " tech " + string.Join(",", Enum.GetValues(typeof(TechTree.Branches)).Cast<TechTree.Branches>().Select(t.GetLevel))
				+ " sw " + string.Join(",", t.SuperWeapons.Values.Select(w => w.WeaponType + ":" + w.WeaponState + ":" + w.WeaponSlot))
				+ " slots " + a.SuperWeaponManager.GetAssignedTypeForSlot(0) + "," + a.SuperWeaponManager.GetAssignedTypeForSlot(1));
			foreach (NationModel n in a.Nations.OrderBy(n => n.NationName))
				sb.AppendLine("  " + n.NationName + " hp " + n.HitPoints + " " + n.CurrentState + " rockets " + string.Join(",", n.Arsenal.NumOfWeaponsToBuild)
					+ "/" + n.Arsenal.NumWeaponsOfType(Weapon.WeaponType.Cruise) + "," + n.Arsenal.NumWeaponsOfType(Weapon.WeaponType.IRBM) + "," + n.Arsenal.NumWeaponsOfType(Weapon.WeaponType.ICBM));
		}
		foreach (HUDButton b in UnityEngine.Object.FindObjectsOfType<HUDButton>().OrderBy(b => b.name))
			sb.AppendLine(b.name + " enabled " + b.isButtonEnabled + " locked " + b.isButtonLocked
				+ " bar " + b.GetComponentInChildren<ProgressbarMenu>().front.GetComponent<Renderer>().enabled
				// The highlight's AfterLoad resumes its bar without the cooldown text (first commit).
				+ (b is HighlightController ? "" : " status " + b.transform.Find("Status").GetComponent<tk2dTextMesh>().text));
		return sb.ToString();
	}

	[Fact]
	public void SaveThenLoadAndContinueBringTheGameBack()
	{
		Host host = Played();
		string saved = Snapshot();
		Assert.Contains("SATELLITE:CanResearch:0", saved);
		Assert.Contains("Do_NewFirstStrike_ enabled False locked True bar True", saved);
		Assert.Contains("Do_NewHighlight_ enabled False locked False bar True", saved);
		Assert.Contains("Do_NewSuperWeapon_0 enabled False locked False bar True status researching", saved);
		host.Execute("click Do_SaveGame_");
		host.Execute("pause");  // the app to the background: the save for continue
		Assert.True(SaveLoad.HasSaveGame(2) && SaveLoad.HasSaveGame(SaveLoad.CONTINUE_SLOT));

		host.Execute("send Game ResumeGame");
		host.Wait(10f);
		Assert.NotEqual(saved, Snapshot());
		host.Execute("send Game PauseGame");
		host.Execute("click Do_LoadGame_");
		Assert.Equal(saved, Snapshot());

		// A fresh start of the program: the main menu's load, then its continue (through the ad).
		host = TestWorld.Open(keepData: true);
		host.Execute("click Do_Load_");
		Assert.Equal(saved, Snapshot());
		host = TestWorld.Open(keepData: true);
		AdForGain.Instance.AdsEnabled = true;
		host.Execute("click Do_Continue_");
		AdForGain.Instance.AdsEnabled = false;
		Assert.True(TestWorld.Logged("AdForGain: ad shown"));
		Assert.Equal(saved, Snapshot());
	}

	/// <summary>
	/// The menu buttons: load lights up only for a game in the slot it loads (a game kept for continue
	/// is not one), continue for the continue slot; handlers added on enable go on disable, so a
	/// menu shown again saves once a click.
	/// </summary>
	[Fact]
	public void MenuButtonsFollowTheirSlotsAndDoNotPileUp()
	{
		Host host = TestWorld.Start("USA Russia");
		host.Execute("pause");
		host = TestWorld.Open(keepData: true);
		Func<string, float> alpha = name => Host.Find(name).GetComponentInChildren<tk2dTextMesh>().color.a;
		Assert.Equal(0.5f, alpha("Do_Load_"));
		Assert.Equal(1f, alpha("Do_Continue_"));
		host.Execute("click Do_Load_");
		Assert.False(TestWorld.Logged("loading slot"));

		host.Execute("start USA Russia");
		host.Execute("send UICamera_iPhone SwitchMenu Pause");
		GameObject both = Host.Find("SaveLoad_Both");
		for (int i = 0; i < 2; i++)
		{
			both.SetActive(false);
			both.SetActive(true);
		}
		host.Execute("click Do_SaveGame_");
		Assert.Single(TestWorld.Log.Where(l => l.StartsWith("SaveLoad: game saved in slot 2")));

		// The pause menu's save makes the first save, with nothing saved yet.
		host = TestWorld.Start("USA Russia");
		host.Execute("send UICamera_iPhone SwitchMenu Pause");
		host.Execute("click Do_Save_");
		Assert.True(SaveLoad.HasSaveGame(2));
	}

	/// <summary>A rocket being intercepted when the game is saved is caught after the load, on time.</summary>
	[Fact]
	public void AnInterceptorInTheAirIsSavedAndCatchesItsRocketAfterTheLoad()
	{
		Host host = TestWorld.Start("USA Russia");
		NationModel usa = TestWorld.Nation("USA"), russia = TestWorld.Nation("Russia");
		TestWorld.Give(usa, 1, Weapon.WeaponType.IRBM);
		TestWorld.Give(russia, 1);
		Assert.True(usa.RequestRocketLaunch(null, russia.Position, russia));
		russia.RequestInterceptorLaunch(null, RocketMap.Instance.RocketsTargeting(russia).Single());
		host.Wait(1f);
		SaveLoad.Save(2, float.NaN);
		SaveLoad.Load(2);
		Assert.False(TestWorld.Logged("is intercepted"));
		host.Wait(Weapon.INTERCEPT_TIME - 1f + 0.1f);
		Assert.True(TestWorld.Logged("USA's IRBM is intercepted"));
		host.Wait(Weapon.FLIGHT_TIME[1]);
		Assert.Equal(NationModel.MAX_HIT_POINTS, russia.HitPoints);
	}

	/// <summary>An object kept through PlayerPrefs comes back after a restart; a key never set gives null.</summary>
	[Fact]
	public void PlayerPrefsSerializerKeepsAnObject()
	{
		TestWorld.Open();
		CydaNix.Util.PlayerPrefsSerializer.Save("scores", new System.Collections.Generic.List<int> { 3, 1, 2 });
		TestWorld.Open(keepData: true);
		Assert.Equal(new[] { 3, 1, 2 }, (System.Collections.Generic.List<int>)CydaNix.Util.PlayerPrefsSerializer.Load("scores"));
		Assert.Null(CydaNix.Util.PlayerPrefsSerializer.Load("unset"));
	}
}
