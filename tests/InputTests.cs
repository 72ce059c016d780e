/*
 * Checks key bindings, scrolling and nation picking. Keys are bound with the host's bind command
 * and pressed with TestWorld.Press. The first two tests rely on keys pressed before a game starts,
 * while it is paused, or on locked buttons having no effect, and they read the camera's orbit
 * distance, the player's command and the current menu to prove it. The multi-select events are
 * static, so their handlers are removed in finally. The last test casts points through
 * LookUpTextureColor and expects the nation of that colour, or null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Models;
using Xunit;

/// <summary>Keys, scroll and picking a nation.</summary>
public class InputTests
{
	[Fact]
	public void BoundKeysStepTheZoomAndMultiSelectOnlyWhileTheGameRuns()
	{
		Host host = TestWorld.Open();
		foreach (string b in new[] { "ZoomIn Equals", "ZoomOut Minus", "Pause P", "MultiSelect1 F1" })
			host.Execute("bind " + b);
		TBOrbitMod orbit = GameObject.Find("Main Camera").GetComponent<TBOrbitMod>();
		var heard = new List<string>();
		// Both handlers write into one list, so the final assertion checks the order of stores and
		// recalls as well as the slot numbers.
		EventHandler<EventArgs<int>> set = (s, e) => heard.Add("store " + e.Value), get = (s, e) => heard.Add("recall " + e.Value);
		InputManager.OnSetMultiSelect += set;
		InputManager.OnGetMultiSelect += get;
		try
		{
			// Pressed before the game starts, these two keys must change neither the zoom nor the
			// multi-select record.
			TestWorld.Press(host, "Equals");
			TestWorld.Press(host, "F1");
			host.Execute("start USA Russia");
			// ZoomLevels 150, 200, 300, 400 start at the last: one step in is 300, unless the key before the start counted.
			TestWorld.Press(host, "Equals");
			Assert.Equal(300f, orbit.idealDistance);
			// While the game is paused, Minus leaves the distance at 300; after unpausing, the
			// same key steps back out to 400.
			TestWorld.Press(host, "P");
			Assert.Equal(GameModel.GameStatus.Paused, Shell.Instance.Game.Status);
			TestWorld.Press(host, "Minus");
			Assert.Equal(300f, orbit.idealDistance);
			TestWorld.Press(host, "P");
			TestWorld.Press(host, "Minus");
			Assert.Equal(400f, orbit.idealDistance);

			// Shift with F1 stores slot 1 and F1 alone recalls it, which gives the first two
			// entries.
			host.Execute("key LeftShift down");
			TestWorld.Press(host, "F1");
			host.Execute("key LeftShift up");
			TestWorld.Press(host, "F1");
			// The touch UI's log button makes the next touch store, once.
			InputManager.logPressed = true;
			// With logPressed set, the first touch stores slot 2 and the second recalls it,
			// because the flag applies to one touch only.
			InputManager.MultiSelectTouch(2);
			InputManager.MultiSelectTouch(2);
			Assert.Equal(new[] { "store 1", "recall 1", "store 2", "recall 2" }, heard);

			// Scrolling up one notch zooms in by the default strength (4 + 1) times TBOrbitMod's factor.
			host.Wait(3f);
			host.Execute("scroll 1");
			// The comparison is to three decimal places because the expected distance is a float
			// product.
			Assert.Equal(400f - 5f * orbit.scrollZoomFactor, orbit.idealDistance, 3);
		}
		finally
		{
			InputManager.OnSetMultiSelect -= set;
			InputManager.OnGetMultiSelect -= get;
		}
	}

	[Fact]
	public void ButtonKeysClickTheirButtonsBackLeavesAMenuFastForwardDoublesTimeForItsGameAndMultiSelectRecalls()
	{
		Host host = TestWorld.Open();
		// Each binding pairs an action name with a key; the rest of the test drives the menu, the
		// HUD buttons and the commands by key only.
		foreach (string b in new[] { "Back Escape", "FirstStrike F", "SuperWeapon1 X", "Scan S", "FastForward T", "Research R", "MultiSelect3 F3" })
			host.Execute("bind " + b);
		Shell.Instance.Menuswitcher.SwitchMenu("Options");
		// Escape from the Options menu must return to the Main menu before any game runs.
		TestWorld.Press(host, "Escape");
		Assert.Equal(Menuswitcher.MainMenus.Main, Shell.Instance.Menuswitcher.currentMenu);

		// Choosing the two super weapons before the start gives slot 1, bound to X, a weapon once
		// the trick unlocks it.
		FirstStrike.Player.PlayerSelection.Instance.ChosenWeapons = new[] { SuperWeaponTypes.STEALTHBOMBER, SuperWeaponTypes.INFILTRATORS };
		host.Execute("start USA Russia");
		PlayerView player = GameObject.Find("Player1Control").GetComponent<PlayerView>();
		// locked buttons take no key, as they take no click
		TestWorld.Press(host, "F");
		TestWorld.Press(host, "S");
		Assert.Equal(PlayerView.Command.None, player.CurrentCommand);
		Assert.False(HighlightController.Instance.HighlighterParent.activeSelf);
		// After the trick unlocks Scan, the same S key shows the highlight.
		host.Execute("send TrickUIWrapper DoTrick");
		TestWorld.Press(host, "S");
		Assert.True(HighlightController.Instance.HighlighterParent.activeSelf);
		TestWorld.Press(host, "X");
		Assert.Equal(PlayerView.Command.SuperWeapon, player.CurrentCommand);
		player.AbortCommand();
		// Filling every human nation to capacity unlocks First Strike for F.
		foreach (NationModel n in TestWorld.Human.Nations)
			TestWorld.Give(n, NationArsenal.ROCKET_CAPACITY);
		TestWorld.Press(host, "F");
		Assert.Equal(PlayerView.Command.FirstStrike, player.CurrentCommand);
		player.AbortCommand();

		// Canada is stored in slot 3 with Shift+F3; then USA is selected, and F3 alone must recall
		// Canada.
		host.Execute("tap Canada");
		host.Execute("key LeftShift down");
		TestWorld.Press(host, "F3");
		host.Execute("key LeftShift up");
		host.Execute("tap USA");
		TestWorld.Press(host, "F3");
		Assert.Equal("Canada", player.SelectedNation.NationName);

		TestWorld.Press(host, "T");
		TestWorld.Press(host, "R");
		// With fast forward on, half the research time plus 0.2 s is enough for Canada's MISSILE
		// research to be logged.
		host.Wait(NationModel.RESEARCH_TIME / 2f + 0.2f);
		Assert.True(TestWorld.Logged("Canada (USA) researched MISSILE"));
		// fast forward ends with its game
		host.Execute("start USA Russia");
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void ATapOrAPointOnTheGlobePicksTheNationOfThatColour()
	{
		Host host = TestWorld.Start("USA Russia");
		host.Wait(1f);
		host.Execute("tap Canada");
		PlayerView player = GameObject.Find("Player1Control").GetComponent<PlayerView>();
		Assert.Equal("Canada", player.SelectedNation.NationName);

		LookUpTextureColor lookUp = GameObject.Find("Globe").GetComponent<LookUpTextureColor>();
		Vector3 ukraine = GameObject.Find("Ukraine").transform.position;
		// Points on the same ray outside the globe, at 1.5 and 1.1 times Ukraine's position, must
		// both resolve to Ukraine through the world cast and the rocket cast.
		Assert.Equal("Ukraine", lookUp.MakeColorCastFromWorld(ukraine * 1.5f).NationName);
		Assert.Equal("Ukraine", lookUp.MakeRocketColorCast(ukraine * 1.1f).NationName);
		// Ocean (and a point further out than the 500 units the world cast reaches) is no nation.
		Assert.Null(lookUp.MakeColorCastFromWorld(Quaternion.Euler(0f, 90f, 0f) * ukraine));
		Assert.Null(lookUp.MakeColorCastFromWorld(ukraine * 7f));
	}
}
