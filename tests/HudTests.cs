/*
 * Drives the in-game HUD buttons through the test host's click and tap commands. It checks each
 * button's status text, lock and selection flags against the localized strings that Text returns.
 * Every test starts a game through TestWorld (Truce or Start), changes the model directly with
 * builds, research, hits or resets, and then reads back what the buttons show. The highlight test
 * subscribes to a static event and removes its handler in finally, because the event outlives the
 * test.
 */
using System.Linq;
using AI;
using Models;
using UnityEngine;
using Xunit;
using static TestWorld;

public class HudTests
{
	/// <summary>
	/// Looks a button up by its scene object name. GameObject.Find returns null for a missing or
	/// inactive object, so a wrong name fails here with a null reference rather than with an
	/// assertion.
	/// </summary>
	static T Button<T>(string name) where T : HUDButton => GameObject.Find(name).GetComponent<T>();

	[Fact]
	public void FirstStrikeOpensAtNineRocketsAndStrikesTheTappedNation()
	{
		Host host = Truce();
		var fs = Button<FirstStrikeController>("Do_NewFirstStrike_");
		Assert.Equal(Text("14_FS_lowArsenal"), Status("Do_NewFirstStrike_"));
		Assert.True(fs.isButtonLocked);
		host.Execute("click Do_NewFirstStrike_");
		Assert.False(fs.isButtonSelected);

		// 5 and 4 rockets, built side by side: 8 after four build times, 9 after five
		foreach (NationModel n in Human.Nations)
			for (int i = n == Human.Nations[0] ? 0 : 1; i < NationArsenal.ROCKET_CAPACITY; i++)
				n.RequestBuild(null, Weapon.WeaponType.Cruise);
		// The half-second margin lets the fourth build of each nation finish: 4 + 4 = 8 rockets,
		// one short of the nine the button needs.
		host.Wait(4 * NationArsenal.BUILD_TIME[0] + 0.5f);
		Assert.Equal(8, Human.DME.NumRocketsTotal);
		Assert.Equal(Text("14_FS_lowArsenal"), Status("Do_NewFirstStrike_"));
		Assert.True(fs.isButtonLocked);
		// One more build time completes only the first nation's fifth rocket, which gives 9 and
		// unlocks the button.
		host.Wait(NationArsenal.BUILD_TIME[0]);
		Assert.False(fs.isButtonLocked);
		Assert.Equal(Text("14_ready"), Status("Do_NewFirstStrike_"));

		// a second click before the tap cancels
		host.Execute("click Do_NewFirstStrike_");
		// While the button is selected it reports itself not enabled, and the second click
		// deselects it and leaves the player's command at None.
		Assert.True(fs.isButtonSelected);
		Assert.False(fs.isButtonEnabled);
		host.Execute("click Do_NewFirstStrike_");
		Assert.False(fs.isButtonSelected);
		Assert.Equal(PlayerView.Command.None, Object.FindObjectOfType<PlayerView>().CurrentCommand);

		host.Execute("click Do_NewFirstStrike_");
		// The tap picks Brasil as the target. The log expects all nine rockets in one strike, and
		// the sum below shows every human arsenal emptied.
		host.Execute("tap Brasil");
		Assert.True(TestWorld.Logged("First strike from USA on Brasil: 9 rockets"));
		Assert.Equal(0, Human.Nations.Sum(n => n.Arsenal.NumWeaponsTotal));
	}

	[Fact]
	public void HighlightOpensAtRecon2AndCoolsDownFor60Seconds()
	{
		Host host = Truce();
		var hl = Button<HighlightController>("Do_NewHighlight_");
		int raised = 0;
		// Counts raises of the static HighlightEvent, which lets the test check that locked or
		// cooling clicks raise nothing.
		System.EventHandler count = (s, e) => raised++;
		HighlightController.HighlightEvent += count;
		try
		{
			// One RECON level leaves the button locked and a click raises nothing; the second
			// level opens it.
			Human.GetTechTree().UpdateResearch(TechTree.Branches.RECON);
			Assert.Equal(Text("14_locked"), Status("Do_NewHighlight_"));
			host.Execute("click Do_NewHighlight_");
			Assert.Equal(0, raised);
			Human.GetTechTree().UpdateResearch(TechTree.Branches.RECON);
			Assert.Equal(Text("14_ready"), Status("Do_NewHighlight_"));

			host.Execute("click Do_NewHighlight_");
			Assert.Equal(1, raised);
			// the map highlight shows in the burn material while the cooldown runs
			Assert.True(hl.HighlighterParent.activeSelf);
			Assert.Same(hl.BurnMaterial, hl.HighlighterParent.GetComponent<Renderer>().sharedMaterial);
			Assert.Equal(Text("14_cooldown"), Status("Do_NewHighlight_"));
			Assert.True(hl.InProgress);
			// A click during the cooldown raises nothing, so the count stays at 1.
			host.Execute("click Do_NewHighlight_");
			Assert.Equal(1, raised);
			// The two waits, 58 s and then 3 s more, bracket the 60-second cooldown: still cooling
			// at 58 s, ready by 61 s, with the highlight hidden again.
			host.Wait(58f);
			Assert.Equal(Text("14_cooldown"), Status("Do_NewHighlight_"));
			host.Wait(3f);
			Assert.Equal(Text("14_ready"), Status("Do_NewHighlight_"));
			Assert.True(hl.isButtonEnabled);
			Assert.False(hl.HighlighterParent.activeSelf);
		}
		finally
		{
			HighlightController.HighlightEvent -= count;
		}
	}

	[Fact]
	public void TheHumanCapitalDestroyedBlocksTheSuperWeaponSlots()
	{
		Host host = Start("USA Brasil", "STEALTHBOMBER", "INFILTRATORS");
		// The trick command makes both super weapon slots ready before any hit lands.
		host.Execute("send TrickUIWrapper DoTrick");
		Assert.Equal(Text("14_ready"), Status("Do_NewSuperWeapon_0"));
		// A hit on the second nation leaves the slots ready. Only the capital's hit blocks them,
		// and it blocks and locks both slots.
		Human.Nations[1].Hit(Weapon.WeaponType.ICBM, null);
		Assert.Equal(Text("14_ready"), Status("Do_NewSuperWeapon_0"));
		Human.Capital.Hit(Weapon.WeaponType.ICBM, null);
		Assert.Equal(Text("14_SW_blocked"), Status("Do_NewSuperWeapon_0"));
		Assert.Equal(Text("14_SW_blocked"), Status("Do_NewSuperWeapon_1"));
		Assert.True(Button<SuperWeaponController>("Do_NewSuperWeapon_1").isButtonLocked);
	}

	[Fact]
	public void HudResetsEveryButtonAndInitsThemOnce()
	{
		Host host = Truce();
		// Two RECON levels make the highlight ready, which gives the reset something to undo.
		Human.GetTechTree().UpdateResearch(TechTree.Branches.RECON);
		Human.GetTechTree().UpdateResearch(TechTree.Branches.RECON);
		Assert.Equal(Text("14_ready"), Status("Do_NewHighlight_"));
		HUD.Instance.HandleGameStateReset();
		Assert.Equal(Text("14_locked"), Status("Do_NewHighlight_"));
		Assert.True(Button<NAPController>("Do_NewNAP_").isButtonLocked);
		// a reset button takes no click until InitAndStart
		host.Execute("click Do_NewHighlight_");
		Assert.Equal(Text("14_locked"), Status("Do_NewHighlight_"));
		HUD.Instance.InitAndStart();
		// InitAndStart is called twice to show that a second call leaves the buttons as one call
		// does: highlight ready, NAP unlocked.
		HUD.Instance.InitAndStart();
		Assert.Equal(Text("14_ready"), Status("Do_NewHighlight_"));
		Assert.False(Button<NAPController>("Do_NewNAP_").isButtonLocked);
	}

	/// <summary>A HUD placed without a GUI camera (not aligned left) wakes without an error.</summary>
	[Fact]
	public void AHudWithoutAGuiCameraWakesWithoutAnError()
	{
		Open();
		// Unity runs Awake inside AddComponent on an active object, so any NullReferenceException
		// would already be logged when the next line checks.
		new GameObject("Bare HUD").AddComponent<HUD>();
		Assert.False(Logged("NullReferenceException"));
	}
}
