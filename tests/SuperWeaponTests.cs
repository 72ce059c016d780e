/*
 * Tests the super weapons: research, build, use and return through the two HUD slot buttons, being
 * shot down, aborting, rushing, the trick that readies both slots, the selection screen, the
 * satellite's paint on the globe across a save and load, and a computer alliance's turn. Most
 * tests start from Truce and drive the game with host commands, then compare each slot button's
 * status text with Text keys and the tech tree's WeaponStates. A weapon used on a nation that
 * holds rockets can be shot down, so Disarm empties a target before a use meant to succeed.
 */
using System.Linq;
using AI;
using FirstStrike.Player;
using Models;
using UnityEngine;
using Xunit;
using static TestWorld;
using States = AI.TechTreeSuperWeapon.WeaponStates;

public class SuperWeaponTests
{
	/// <summary>
	/// The HUD buttons of slot 0 and slot 1.
	/// </summary>
	const string Slot0 = "Do_NewSuperWeapon_0", Slot1 = "Do_NewSuperWeapon_1";

	/// <summary>The nation holds no rockets (the planner may have built some there).</summary>
	static void Disarm(NationModel n)
	{
		// For weapon type values 0, 1 and 2, Remove is called until it returns false, which leaves
		// none of that type.
		for (int t = 0; t < 3; t++)
			while (n.Arsenal.Remove((Weapon.WeaponType)t)) { }
	}

	[Fact]
	public void HumanResearchesBuildsAndUsesAWeaponThatComesHome()
	{
		Host host = Truce();
		// Slot 0 shows locked until the tech tree is full; a full tree turns both slots to
		// unresearched.
		Assert.Equal(Text("14_locked"), Status(Slot0));
		ResearchTree(Human.GetTechTree());
		Assert.Equal(Text("14_SW_unresearched"), Status(Slot0));
		Assert.Equal(Text("14_SW_unresearched"), Status(Slot1));

		// The step after the full tree starts the research of slot 0, the next that of slot 1.
		Human.GetTechTree().UpdateResearch(TechTree.Branches.MISSILE);
		Assert.Equal(Text("14_researching"), Status(Slot0));
		Assert.Equal(Text("14_SW_unresearched"), Status(Slot1));
		Assert.True(GameObject.Find(Slot0).GetComponentInChildren<ProgressbarMenu>().front.GetComponent<Renderer>().enabled);
		// Slot 0 holds STEALTHBOMBER here, as the later use shows, so its research time plus one
		// second of margin is enough.
		host.Wait(AISettings.TIME_TO_RESEARCH_SUPERWEAPON[SuperWeaponTypes.STEALTHBOMBER] + 1f);
		Assert.Equal(Text("14_SW_ReadyBuild"), Status(Slot0));

		host.Execute("click " + Slot0);
		Assert.Equal(Text("14_building"), Status(Slot0));
		host.Wait(AISettings.TIME_TO_BUILD_SUPERWEAPON[SuperWeaponTypes.STEALTHBOMBER] + 1f);
		Assert.Equal(Text("14_ready"), Status(Slot0));

		host.Execute("click " + Slot0);
		// Argentina is emptied first so that its rockets cannot shoot the bomber down.
		Disarm(Nation("Argentina"));
		host.Execute("tap Argentina");
		Assert.True(TestWorld.Logged("USA uses STEALTHBOMBER on Argentina"));
		// InUse lasts for REUSABLE_WEAPON_MISSION_TIME; after that the weapon comes home ready and
		// the button is enabled again.
		Assert.Equal(States.InUse, Human.GetTechTree().GetSuperWeaponState(SuperWeaponTypes.STEALTHBOMBER));
		host.Wait(AISettings.REUSABLE_WEAPON_MISSION_TIME + 1f);
		Assert.True(TestWorld.Logged("STEALTHBOMBER came home"));
		Assert.Equal(Text("14_ready"), Status(Slot0));
		Assert.True(GameObject.Find(Slot0).GetComponent<SuperWeaponController>().isButtonEnabled);
	}

	[Fact]
	public void ShotDownWeaponGoesBackToBuildAndAbortGivesTheButtonBack()
	{
		Host host = Truce();
		// DoTrick makes both slots ready without waiting for research or build.
		host.Execute("send TrickUIWrapper DoTrick");
		Assert.Equal(Text("14_ready"), Status(Slot1));

		// abort: a second click before the tap
		host.Execute("click " + Slot1);
		Assert.Equal(PlayerView.Command.SuperWeapon, Object.FindObjectOfType<PlayerView>().CurrentCommand);
		host.Execute("click " + Slot1);
		// The second click on the same slot before any tap cancels the SuperWeapon command and
		// gives the button back.
		Assert.Equal(PlayerView.Command.None, Object.FindObjectOfType<PlayerView>().CurrentCommand);
		Assert.True(GameObject.Find(Slot1).GetComponent<SuperWeaponController>().isButtonEnabled);

		// a target holding rockets shoots the weapon down
		NationModel target = Nation("Brasil");
		target.RequestBuild(null, Weapon.WeaponType.Cruise);
		// One cruise rocket, built after BUILD_TIME[0], is enough for Brasil to shoot the weapon
		// down.
		host.Wait(NationArsenal.BUILD_TIME[0] + 0.5f);
		Assert.True(target.Arsenal.NumWeaponsTotal > 0);
		host.Execute("click " + Slot1);
		host.Execute("tap Brasil");
		host.Wait(AISettings.REUSABLE_WEAPON_MISSION_TIME + 1f);
		Assert.True(TestWorld.Logged("INFILTRATORS was shot down"));
		Assert.Equal(Text("14_SW_ReadyBuild"), Status(Slot1));
		// A weapon that is shot down goes back to CanBuild instead of being lost.
		Assert.Equal(States.CanBuild, Human.GetTechTree().GetSuperWeaponState(SuperWeaponTypes.INFILTRATORS));
	}

	[Fact]
	public void RushFinishesResearchAndBuildEarly()
	{
		Host host = Truce();
		ResearchTree(Human.GetTechTree());
		SuperWeaponManagerModel manager = Human.SuperWeaponManager;
		// With true the research is over within the half second waited below.
		manager.ResearchSuperWeapon(1, SuperWeaponTypes.INFILTRATORS, true);
		host.Wait(0.5f);
		Assert.Equal(Text("14_SW_ReadyBuild"), Status(Slot1));
		host.Execute("click " + Slot1);
		host.Wait(1f);
		Assert.Equal(Text("14_building"), Status(Slot1));
		// This ends the build that the click started.
		manager.RushSuperWeaponBuildForSlot(1);
		host.Wait(0.5f);
		Assert.Equal(States.CanUse, Human.GetTechTree().GetSuperWeaponState(SuperWeaponTypes.INFILTRATORS));
		Assert.Equal(Text("14_ready"), Status(Slot1));
		// Asking again to research a weapon that is already built throws.
		Assert.Throws<System.Exception>(() => manager.ResearchSuperWeapon(1, SuperWeaponTypes.INFILTRATORS));
	}

	[Fact]
	public void TrickResearchesAndBuildsBothAndStaysReady()
	{
		Host host = Truce();
		host.Execute("send TrickUIWrapper DoTrick");
		Assert.Equal(Text("14_ready"), Status(Slot0));
		Assert.Equal(Text("14_ready"), Status(Slot1));
		// the trick's research and build timers do not run on and "use" the weapons
		host.Wait(AISettings.TIME_TO_RESEARCH_SUPERWEAPON[SuperWeaponTypes.STEALTHBOMBER] + 1f);
		Assert.Equal(Text("14_ready"), Status(Slot0));
		// InProgress false shows that no timer is left running on the button.
		Assert.False(GameObject.Find(Slot0).GetComponent<SuperWeaponController>().InProgress);
		// once more, and for all: no reassigning, and only the alliances of the game
		host.Execute("send TrickUIWrapper DoTrickForAll");
		Assert.False(TestWorld.Logged("Exception"));
		AllianceModel brasil = Alliance(UsedAlliances.AllianceName.Brasil);
		// DoTrickForAll also readies the weapons of Brasil, a computer alliance in this game.
		Assert.Equal(States.CanUse, brasil.GetTechTree().GetSuperWeaponState(SuperWeaponTypes.STEALTHBOMBER));
		Assert.Equal(Text("14_ready"), Status(Slot1));
	}

	[Fact]
	public void SelectionScreenChoosesTwoAndRefusesALockedOne()
	{
		Host host = TestWorld.Open();
		host.Execute("send UICamera_iPhone SwitchMenu Select_1d");
		var screen = Object.FindObjectOfType<FirstStrike.Player.SuperWeapon.SuperWeaponScreen>();
		// No highlighter is shown before a choice is made.
		Assert.False(screen.highlighters[0].activeSelf);
		host.Execute("click SW_INFILTRATORS");
		host.Execute("click SW_STEALTHBOMBER");
		// OnClick is called directly because SATELLITE is locked here; the choice stays
		// INFILTRATORS and STEALTHBOMBER.
		screen.OnClick(SuperWeaponTypes.SATELLITE);
		Assert.Equal(new[] { SuperWeaponTypes.INFILTRATORS, SuperWeaponTypes.STEALTHBOMBER }, PlayerSelection.Instance.ChosenWeapons);
		Assert.True(TestWorld.Logged("SATELLITE is locked"));
		Assert.True(screen.highlighters[1].activeSelf);
		// The second choice's highlighter sits on that weapon's button.
		Assert.Equal(GameObject.Find("SW_STEALTHBOMBER").transform.Find("Button").position, screen.highlighters[1].transform.position);
		// a chosen one clicked again is given up
		host.Execute("click SW_INFILTRATORS");
		// Giving a weapon up leaves NONE at its index.
		Assert.Equal(SuperWeaponTypes.NONE, PlayerSelection.Instance.ChosenWeapons[0]);
		Assert.False(screen.highlighters[0].activeSelf);
	}

	[Fact]
	public void ABoughtSatelliteFliesPaintsTheGlobeUnderItAndThePaintIsSaved()
	{
		// Bought in the app: the store's inventory at start lists the purchase.
		Prime31.GoogleIAB.TestRecordPurchase("my.purchase.id");
		try
		{
			// SATELLITE can be chosen only because of the purchase recorded above.
			Host host = Truce("SATELLITE", "STEALTHBOMBER");
			host.Execute("send TrickUIWrapper DoTrick");
			host.Execute("click " + Slot0);
			host.Execute("tap Argentina");
			Assert.True(TestWorld.Logged("USA uses SATELLITE on Argentina"));
			// At the intro's end the pod's part falls away toward the globe's centre, whatever its turn.
			Transform part = null;
			// Steps one frame at a time, for at most 5s, until the detaching part appears.
			for (float t = 0f; part == null && t < 5f; t += Host.FrameTime, host.Frame())
				part = GameObject.Find("SatelliteDetach(Clone)")?.transform;
			Vector3 from = part.position;
			host.Wait(0.5f);
			// The globe's centre is at the world origin, so -from points at it; half a second
			// later the part has moved within 1 degree of that direction.
			Assert.True(Vector3.Angle(part.position - from, -from) < 1f);
			host.Wait(2.5f);
			SattelitePath path = Object.FindObjectOfType<SattelitePath>();
			Assert.Same(Nation("Argentina").View, path.targetNation);
			Assert.True(path.particleFire.activeSelf);
			Texture2D tex = (Texture2D)GameObject.Find("Globe").GetComponent<Renderer>().material.mainTexture;
			// Counts pixels of pure black, the paint colour.
			int Painted(Texture2D t) => Enumerable.Range(0, t.width * t.height).Count(i => t.GetPixel(i % t.width, i / t.width) == Color.black);
			Assert.True(Painted(tex) > 0);
			Vector3 p = path.theSatelite.transform.position;
			Assert.True(Physics.Raycast(p, -p, out RaycastHit hit));
			// A ray from the satellite toward the origin hits the globe, and the pixel at the
			// hit's texture coordinate, scaled to pixel indices, must be painted.
			Assert.Equal(Color.black, tex.GetPixel(Mathf.RoundToInt(hit.textureCoord.x * tex.width), Mathf.RoundToInt(hit.textureCoord.y * tex.height)));

			// Its mission over, the satellite is gone; the paint comes back with a saved game.
			host.Wait(AISettings.REUSABLE_WEAPON_MISSION_TIME);
			Assert.Null(Object.FindObjectOfType<SattelitePath>());
			int painted = Painted(tex);
			SaveLoad.Save(2, float.NaN);
			SaveLoad.Load(2);
			Texture2D loaded = (Texture2D)GameObject.Find("Globe").GetComponent<Renderer>().material.mainTexture;
			// The load builds a new texture, so the counts are compared, and the painter must
			// point at the new texture.
			Assert.NotSame(tex, loaded);
			Assert.Equal(painted, Painted(loaded));
			Assert.Same(loaded, Object.FindObjectOfType<WriteTextureColor>().tex);
		}
		finally
		{
			Prime31.GoogleIAB.TestClearPurchases();
		}
	}

	[Fact]
	public void AComputerAllianceBuildsAndUsesItsSuperWeapon()
	{
		Host host = Start("USA Brasil");
		AllianceModel brasil = Alliance(UsedAlliances.AllianceName.Brasil);
		ResearchTree(brasil.GetTechTree());
		// With true the research ends at once, and the planner starts the build on its next turn.
		brasil.SuperWeaponManager.ResearchSuperWeapon(0, SuperWeaponTypes.STEALTHBOMBER, true);
		// Each wait is one turn period plus half a second, so that the planner runs once.
		host.Wait(GameModel.TURN_PERIOD + 0.5f);
		Assert.True(TestWorld.Logged("Brasil builds STEALTHBOMBER"));
		brasil.SuperWeaponManager.RushSuperWeaponBuildForSlot(0);
		host.Wait(GameModel.TURN_PERIOD + 0.5f);
		Assert.True(TestWorld.Logged("Brasil uses STEALTHBOMBER on"));
		// The build is logged only once, so the rushed weapon is used and not built again.
		Assert.Single(TestWorld.Log, l => l.Contains("builds STEALTHBOMBER"));
	}
}
