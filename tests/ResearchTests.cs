/*
 * Tests the tech tree: the trick command, research ordered from the radial menu, the level,
 * upgrade and highlight events, the computer's super weapon research, the rocket bar sprites and
 * restoring the tree from a save. Tests start with Truce, act on the human USA alliance's TechTree
 * or on its nation, and read levels, event arguments, weapon states and the sprite names on USA's
 * Progressbar. The sprite names in the assertions tell build state and upgrade level apart.
 */
using System.Collections.Generic;
using System.Linq;
using AI;
using Models;
using UnityEngine;
using Xunit;
using static TestWorld;
using States = AI.TechTreeSuperWeapon.WeaponStates;

public class ResearchTests
{
	static NationView View(string name) => GameObject.Find(name).GetComponent<NationView>();
	static string Sprite(tk2dSprite s) => s.CurrentSprite.name;

	[Fact]
	public void TrickRaisesEveryBranchAndTheNationsBarShowsTheUpgrades()
	{
		Host host = Truce();
		TechTree tree = Alliance(UsedAlliances.AllianceName.USA).GetTechTree();
		NationModel usa = View("USA").GetModel();
		// One built Cruise shows the plain sprite before the trick, so the changed sprite
		// afterwards shows that the bar follows the tree.
		usa.RequestBuild(null, Weapon.WeaponType.Cruise);
		host.Wait(NationArsenal.BUILD_TIME[0] + 0.5f);
		Progressbar bar = View("USA").progressbar;
		Assert.Equal("2a_missile-normal-small", Sprite(bar.rockets[0]));

		host.Execute("send TrickUIWrapper DoTrick");
		foreach (TechTree.Branches b in System.Enum.GetValues(typeof(TechTree.Branches)))
			Assert.Equal(AISettings.MAX_TECH_LEVEL, tree.GetLevel(b));
		Assert.True(tree.Cruiseupgrade && tree.Irbmupgrade && tree.Icbmupgrade);
		Assert.Equal("2a_missile-normal-m2", Sprite(bar.rockets[0]));
		// the computer's tree is left alone
		Assert.Equal(0, Alliance(UsedAlliances.AllianceName.Brasil).GetTechTree().GetLevel(TechTree.Branches.RECON));
	}

	[Fact]
	public void TheRadialMenusResearchOfABranchRaisesThatBranchAndRecon2OpensTheHighlight()
	{
		Host host = Truce();
		host.Execute("tap Canada");
		for (int i = 0; i < 2; i++)
		{
			// Each research order takes RESEARCH_TIME. Waiting that plus 0.2 s, twice, yields
			// RECON 2, which enables the highlight button while MISSILE stays at 0.
			host.Execute("send Player1Control SelectResearch RECON");
			host.Wait(NationModel.RESEARCH_TIME + 0.2f);
		}
		TechTree tree = Alliance(UsedAlliances.AllianceName.USA).GetTechTree();
		Assert.Equal(2, tree.GetLevel(TechTree.Branches.RECON));
		Assert.Equal(0, tree.GetLevel(TechTree.Branches.MISSILE));
		Assert.True(GameObject.Find("Do_NewHighlight_").GetComponent<HighlightController>().isButtonEnabled);
	}

	[Fact]
	public void TreeRaisesLevelsToTheTopGivesUpgradesAndThenOpensTheWeapons()
	{
		Truce();
		TechTree tree = Alliance(UsedAlliances.AllianceName.USA).GetTechTree();
		var updates = new List<TechTreeUpdateArgs>();
		var weapons = new List<SuperWeaponUpdateArgs>();
		tree.TechTreeUpdateEvent += (s, e) => updates.Add(e);
		tree.SuperWeaponUpdateEvent += (s, e) => weapons.Add(e);

		// Nine MISSILE calls reach MAX_TECH_LEVEL with only seven LevelUp events, and weapon
		// upgrades arrive at levels 2, 4 and 6.
		for (int i = 0; i < 9; i++)
			tree.UpdateResearch(TechTree.Branches.MISSILE);
		Assert.Equal(AISettings.MAX_TECH_LEVEL, tree.GetLevel(TechTree.Branches.MISSILE));
		Assert.Equal(7, updates.Count(u => u.Type == TechTreeUpdateArgs.UpdateTypes.LevelUp));
		Assert.Equal(new[] { 2, 4, 6 }, updates.Where(u => u.Type == TechTreeUpdateArgs.UpdateTypes.WeaponUpgrade).Select(u => u.Level));
		Assert.DoesNotContain(updates, u => u.Type == TechTreeUpdateArgs.UpdateTypes.HUDHighlightAvailable);

		// The highlight-available event comes once, from RECON, and never from MISSILE levels.
		tree.UpdateResearch(TechTree.Branches.RECON);
		tree.UpdateResearch(TechTree.Branches.RECON);
		tree.UpdateResearch(TechTree.Branches.RECON);
		Assert.Single(updates, u => u.Type == TechTreeUpdateArgs.UpdateTypes.HUDHighlightAvailable);

		// the weapons stay locked until the last branch is full
		for (int i = 0; i < 6; i++)
			tree.UpdateResearch(TechTree.Branches.EFFICIENCY);
		for (int i = 0; i < 7; i++)
			tree.UpdateResearch(TechTree.Branches.NATION);
		for (int i = 0; i < 3; i++)
			tree.UpdateResearch(TechTree.Branches.RECON);
		Assert.Empty(weapons);
		// A further RECON call still raises no weapon event. The EFFICIENCY call that follows
		// opens slots 0 and 1, both in CanResearch.
		tree.UpdateResearch(TechTree.Branches.RECON);
		Assert.Empty(weapons);
		tree.UpdateResearch(TechTree.Branches.EFFICIENCY);
		Assert.Equal(new[] { 0, 1 }, weapons.Select(w => w.WeaponSlot));
		Assert.All(weapons, w => Assert.Equal(States.CanResearch, w.WeaponState));
	}

	[Fact]
	public void ComputerKeepsResearchingUntilBothWeaponsAreUnderResearch()
	{
		Host host = Truce();
		AllianceModel brasil = Alliance(UsedAlliances.AllianceName.Brasil);
		// ResearchTree fills the computer's tree so that it has a super weapon to research; within
		// 60 s its planner assigns both slots.
		ResearchTree(brasil.GetTechTree());
		Assert.True(brasil.GetTechTree().HasSuperWeaponToResearch);
		host.Wait(60f);
		Assert.Equal(SuperWeaponTypes.STEALTHBOMBER, brasil.SuperWeaponManager.GetAssignedTypeForSlot(0));
		Assert.Equal(SuperWeaponTypes.INFILTRATORS, brasil.SuperWeaponManager.GetAssignedTypeForSlot(1));
		Assert.False(brasil.GetTechTree().HasSuperWeaponToResearch);
		// After the stealth bomber's research time it can be built, while the human's slot 0 still
		// reads locked.
		host.Wait(AISettings.TIME_TO_RESEARCH_SUPERWEAPON[SuperWeaponTypes.STEALTHBOMBER]);
		Assert.Equal(States.CanBuild, brasil.GetTechTree().GetSuperWeaponState(SuperWeaponTypes.STEALTHBOMBER));
		// the computer's timers leave the human's buttons alone
		Assert.Equal(Text("14_locked"), Status("Do_NewSuperWeapon_0"));
	}

	[Fact]
	public void NationsBarShowsSlotsBuildingAndDebuilding()
	{
		Host host = Truce();
		NationModel usa = View("USA").GetModel();
		Progressbar bar = View("USA").progressbar;
		// A Cruise and an ICBM are queued together. Half a second in, the first two slots show
		// build sprites and the next three show empty holders; slot 4 is drawn, slot 5 is hidden,
		// and the front overlay is on.
		usa.RequestBuild(null, Weapon.WeaponType.Cruise);
		usa.RequestBuild(null, Weapon.WeaponType.ICBM);
		host.Wait(0.5f);
		Assert.Equal(new[] { "2a_missile-build-small", "2a_missile-build-m4", "2a_missile-holder", "2a_missile-holder", "2a_missile-holder" },
			bar.rockets.Take(5).Select(Sprite));
		Assert.True(bar.rockets[4].GetComponent<Renderer>().enabled);
		Assert.False(bar.rockets[5].GetComponent<Renderer>().enabled);
		Assert.True(bar.front.GetComponent<Renderer>().enabled);
		// Waiting both build times plus 0.5 s turns both rockets to normal sprites and hides the
		// front overlay.
		host.Wait(NationArsenal.BUILD_TIME[0] + NationArsenal.BUILD_TIME[2] + 0.5f);
		Assert.Equal(new[] { "2a_missile-normal-small", "2a_missile-normal-m4", "2a_missile-holder" }, bar.rockets.Take(3).Select(Sprite));
		Assert.False(bar.front.GetComponent<Renderer>().enabled);

		// Within 0.1 s, debuilding the Cruise changes only its slot, to the debuild sprite.
		usa.RequestDebuild(null, Weapon.WeaponType.Cruise);
		host.Wait(0.1f);
		Assert.Equal(new[] { "2a_missile-debuild-small", "2a_missile-normal-m4" }, bar.rockets.Take(2).Select(Sprite));
	}

	[Fact]
	public void TechTreeAndWeaponsComeBackFromASave()
	{
		Host host = Truce();
		host.Execute("send TrickUIWrapper DoTrick");
		// The trick state is saved in slot 2, and then a new game resets NATION to 0 before the
		// load.
		SaveLoad.Save(2, float.NaN);
		host.Execute("start USA Brasil");
		Assert.Equal(0, Alliance(UsedAlliances.AllianceName.USA).GetTechTree().GetLevel(TechTree.Branches.NATION));
		SaveLoad.Load(2);
		// One second after the load, the tree is full again, the stealth bomber is usable, slot 1
		// holds the infiltrators and its button reads ready.
		host.Wait(1f);
		AllianceModel usa = Alliance(UsedAlliances.AllianceName.USA);
		Assert.Equal(AISettings.MAX_TECH_LEVEL, usa.GetTechTree().GetLevel(TechTree.Branches.NATION));
		Assert.Equal(States.CanUse, usa.GetTechTree().GetSuperWeaponState(SuperWeaponTypes.STEALTHBOMBER));
		Assert.Equal(SuperWeaponTypes.INFILTRATORS, usa.SuperWeaponManager.GetAssignedTypeForSlot(1));
		Assert.Equal("ready", Status("Do_NewSuperWeapon_1").ToLower());
	}
}
