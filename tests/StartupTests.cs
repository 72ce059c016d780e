/*
 * Checks the program's start and shutdown through the TestWorld host: which pad or phone layout
 * the shell keeps, and that it drops the other layout's UI camera and radial menu; settings in
 * PlayerPrefs surviving a reopen; the alert view's replacement and button; and when a continue
 * save is written. Each test opens a fresh scene first, and a later Open with keepData: true sees
 * what the earlier one stored, so the order of the Open calls inside a test matters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartupTests
{
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void StartKeepsTheLayoutOfTheScreenSizeAndSetsUpTheGame(bool pad)
	{
		// pad picks the screen size the scene opens with, and the asserts below expect the
		// matching camera and radial menu to be kept.
		TestWorld.Open(pad);
		Shell shell = Shell.Instance;
		Assert.Equal(!pad, shell.IsMobileLayout);
		Assert.Same(pad ? shell.uiCamPad : shell.uiCamPhone, shell.UiCam);
		Assert.True(shell.UiCam.activeSelf && shell.Menuswitcher.enabled);
		// Compared with == null rather than Assert.Null, because a destroyed Unity object equals
		// null only through UnityEngine.Object's overloaded operator.
		Assert.True((pad ? shell.uiCamPhone : shell.uiCamPad) == null);
		Assert.Same((pad ? shell.radialPad : shell.radialPhone).GetComponent<radialmaster>(), shell.Radialmaster);
		Assert.True((pad ? shell.radialPhone : shell.radialPad) == null);
		Assert.Same(shell.Game, GameObject.Find("Game").GetComponent<Models.GameView>().model);
		Assert.True(shell.sm.MusicTrack.enabled);

		// Only the current menu is on.
		Menuswitcher menus = shell.Menuswitcher;
		// Six menu roots: index 0 is on at start, and SwitchMenu("Options") moves the single
		// active flag to index 2.
		Assert.Equal(new[] { true, false, false, false, false, false }, menus.vectorparents.Select(p => p.activeSelf));
		menus.SwitchMenu("Options");
		Assert.Equal(new[] { false, false, true, false, false, false }, menus.vectorparents.Select(p => p.activeSelf));

		// A UI camera already on when a Shell wakes is refused.
		new GameObject("SecondShell").AddComponent<Shell>();
		// The second Shell wakes while the first shell's UI camera is already active.
		Assert.True(TestWorld.Logged("Found an UICamera enabled on start"));
	}

	[Fact]
	public void TheAnalyticsSettingIsKeptForTheNextStart()
	{
		TestWorld.Open();
		Assert.True(Shell.Instance.AnalyticsGameObject.activeSelf);
		// The off setting must be stored, so that the reopen below starts with analytics off.
		Shell.Instance.SetAnalytics(false);

		TestWorld.Open(keepData: true);
		Assert.False(Shell.Instance.AnalyticsEnabled || Shell.Instance.AnalyticsGameObject.activeSelf);
	}

	[Theory]
	[InlineData(false, "AlertViewMobile(Clone)")]
	[InlineData(true, "AlertView(Clone)")]
	public void AnAlertShowsItsTextsAndItsButtonRunsTheActionAndHidesIt(bool pad, string clone)
	{
		Host host = TestWorld.Open(pad);
		Shell shell = Shell.Instance;
		var shown = new List<bool>();
		string pressed = null;
		// Each show and hide is recorded in order through the IsActive the event reports.
		shell.AlertViewEvent += (s, e) => shown.Add(((Shell.AlertViewEventArgs)e).IsActive);
		shell.ShowAlertView("First", "replaced", null, b => pressed = "first");
		// The second alert comes after 1s, while the first is still shown; it hides the first
		// (false) and shows itself (true), and the click then hides it, giving true, false, true,
		// false.
		shell.CallDelayed(() => shell.ShowAlertView("Headline", "Text", null, b => pressed = b), 1f);
		host.Wait(0.5f);
		Assert.Equal(new[] { true }, shown);
		host.Wait(0.6f);

		Transform alert = shell.UiCam.transform.Find(clone);
		Assert.Equal(new[] { "Headline", "Text", "OK" }, alert.GetComponentsInChildren<tk2dTextMesh>().Select(t => t.text));
		host.Click(clone + "/Button");
		// With null as the third argument, the alert's single button reads OK, and that label is
		// what the callback receives.
		Assert.Equal("OK", pressed);
		Assert.Null(shell.UiCam.transform.Find(clone));
		Assert.Equal(new[] { true, false, true, false }, shown);
	}

	[Fact]
	public void PauseFocusLossAndQuitSaveForContinue()
	{
		Host host = TestWorld.Open();
		// Each File.Delete below removes this file, so every later Exists check sees a new save.
		string save = SaveLoad.GetSavePath(SaveLoad.CONTINUE_SLOT);
		// A pause before any game has started writes nothing.
		EngineLoop.SendApplicationPause(true);
		Assert.False(File.Exists(save));
		host.Start(new[] { "USA", "Russia" });
		host.Frame();
		EngineLoop.SendApplicationPause(false);
		// Unpausing and gaining focus write no save; pausing, losing focus and quitting do, once a
		// game runs.
		EngineLoop.SendApplicationFocus(true);
		Assert.False(File.Exists(save));
		EngineLoop.SendApplicationPause(true);
		Assert.True(File.Exists(save));
		File.Delete(save);
		EngineLoop.SendApplicationFocus(false);
		Assert.True(File.Exists(save));
		File.Delete(save);
		Application.Quit();
		Assert.True(File.Exists(save));
	}

	[Fact]
	public void TheDbVersionIsWrittenOnTheFirstRunAndReadOnTheNext()
	{
		TestWorld.Open();
		PlayerPrefs.DeleteKey(Settings.PP_DB_VERSION_KEY);
		Settings.Instance.InitPlayerPrefsCommon();
		// -1 as the default would show that the key was never written; on the first run 0 is
		// written.
		Assert.Equal(0, PlayerPrefs.GetInt(Settings.PP_DB_VERSION_KEY, -1));
		PlayerPrefs.SetInt(Settings.PP_DB_VERSION_KEY, 3);

		TestWorld.Open(keepData: true);
		Settings.Instance.InitPlayerPrefsCommon();
		// On the next start the stored 3 is read into DbVersion and not reset to 0.
		Assert.Equal(3, Settings.Instance.DbVersion);
	}
}
