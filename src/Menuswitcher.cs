using System;
using UnityEngine;
using Models;
using FirstStrike.Player;
using CydaNix;

/// <summary>
/// The menus on the UI camera: which menu is shown, the choices of the selection screen, the start
/// of a new game, the premium link and the options. An option change is kept in PlayerPrefsCommon
/// and announced through its event with the number of bar segments to light.
/// </summary>
public class Menuswitcher : GameStatusListenerMonoBehaviour {
	/// <summary>
	/// The menus, in the order of their parents in vectorparents.
	/// </summary>
	public enum MainMenus { Main, Select_1d, Options, Pause, Credits, Ingame }

	public MainMenus currentMenu = MainMenus.Main;

	/// <summary>
	/// Parents of the menus' graphics; an overlay switches [5] off while it shows.
	/// </summary>
	public GameObject[] vectorparents;

	public NationRotations nationRotations;

	/// <summary>
	/// Seconds the globe takes to turn to a newly chosen alliance.
	/// </summary>
	public float selectRotateTime = 1f;

	public static event Action<int> OptionsMusicVolUpdated;
	public static event Action<int> OptionsSfxVolUpdated;
	public static event Action<int> OptionsZoomStrengthUpdated;

	public const string PP_MUSIC_VOLUME_KEY = "MusicVolume";
	public const string PP_SFX_VOLUME_KEY = "SfxVolume";
	public const string PP_ZOOM_STRENGTH_KEY = "ZoomStrength";

	/// <summary>
	/// Segments of each options bar. Volumes go from 0 to OPTION_STEPS; the zoom strength is kept
	/// from 0 to OPTION_STEPS - 1 and ScrollWheelRecognizer adds one.
	/// </summary>
	public const int OPTION_STEPS = 10;
	private const int DEFAULT_ZOOM_STRENGTH = 4;

	/// <summary>
	/// The alliances of the selection screen in the order a swipe steps through them, going
	/// westwards round the globe.
	/// </summary>
	private static readonly UsedAlliances.AllianceName[] selectableAlliances = {
		UsedAlliances.AllianceName.USA,
		UsedAlliances.AllianceName.Brasil,
		UsedAlliances.AllianceName.WesternEurope,
		UsedAlliances.AllianceName.SouthAfrica,
		UsedAlliances.AllianceName.Israel,
		UsedAlliances.AllianceName.Iran,
		UsedAlliances.AllianceName.Russia,
		UsedAlliances.AllianceName.Kazakhstan,
		UsedAlliances.AllianceName.IndiaPakistan,
		UsedAlliances.AllianceName.China,
		UsedAlliances.AllianceName.NorthKorea,
		UsedAlliances.AllianceName.Australia
	};

	void Start() {
		SetupGameStatusListener();
		ApplyVolumes();
		UpdateOptionBars();
		ShowCurrentMenu();
	}

	void OnDestroy() {
		TearDownGameStatusListener();
	}

	/// <summary>
	/// A game started, new or loaded: the in-game menu.
	/// </summary>
	public override void HandleGameStateStarted() {
		SwitchMenu(MainMenus.Ingame.ToString());
	}

	void OnEnable() {
		InputManager.OnBack += HandleBackKey;
	}

	void OnDisable() {
		InputManager.OnBack -= HandleBackKey;
	}

	/// <summary>
	/// The back key leaves the selection, options and credits menus for the main menu.
	/// </summary>
	private void HandleBackKey(object sender, EventArgs<bool> e) {
		if (currentMenu == MainMenus.Select_1d || currentMenu == MainMenus.Options || currentMenu == MainMenus.Credits) {
			SwitchMenu("Main");
		}
	}

	#region Menus
	/// <summary>
	/// For UI events: the menu by its name in MainMenus.
	/// </summary>
	public void SwitchMenu(string menuName) {
		currentMenu = (MainMenus)Enum.Parse(typeof(MainMenus), menuName);
		Debug.Log("Menu: " + currentMenu);
		ShowCurrentMenu();
		if (currentMenu == MainMenus.Main || currentMenu == MainMenus.Ingame) {
			ShowIntro(currentMenu == MainMenus.Main);
		}
	}

	/// <summary>
	/// Switches on the parent of the current menu and off the others.
	/// </summary>
	private void ShowCurrentMenu() {
		for (int i = 0; i < vectorparents.Length; i++) {
			if (vectorparents[i] != null) {
				vectorparents[i].SetActive(i == (int)currentMenu);
			}
		}
	}
	#endregion

	#region Selection screen
	public void Do_SwipeL() {
		StepAlliance(-1);
	}

	public void Do_SwipeR() {
		StepAlliance(1);
	}

	/// <summary>
	/// Chooses the next or previous alliance, wrapping round, and turns the globe to it; with none
	/// chosen yet a step lands on the first or the last.
	/// </summary>
	private void StepAlliance(int step) {
		int index = Array.IndexOf(selectableAlliances, PlayerSelection.Instance.AllianceName);
		if (index < 0) {
			index = step > 0 ? 0 : selectableAlliances.Length - 1;
		} else {
			index = (index + step + selectableAlliances.Length) % selectableAlliances.Length;
		}
		SelectAlliance(selectableAlliances[index].ToString());
	}

	/// <summary>
	/// For UI events: the player's alliance by its name in UsedAlliances.AllianceName; the globe
	/// turns to it.
	/// </summary>
	public void SelectAlliance(string allianceName) {
		UsedAlliances.AllianceName chosen = (UsedAlliances.AllianceName)Enum.Parse(typeof(UsedAlliances.AllianceName), allianceName);
		if (nationRotations == null) {
			nationRotations = FindObjectOfType<NationRotations>();
		}
		if (nationRotations != null) {
			nationRotations.SetIdleRotate(false);
			chosen = nationRotations.RotateTo(chosen, selectRotateTime);
		}
		PlayerSelection.Instance.AllianceName = chosen;
		Debug.Log("Selected alliance " + chosen);
	}

	/// <summary>
	/// For UI events: one more computer enemy, of the alliance named.
	/// </summary>
	public void AddEnemy(string allianceName) {
		PlayerSelection.Instance.AddEnemyAllianceName((UsedAlliances.AllianceName)Enum.Parse(typeof(UsedAlliances.AllianceName), allianceName));
		PlayerSelection.Instance.NumCPUEnemies = PlayerSelection.Instance.EnemyAllianceNameList.Count;
	}
	#endregion

	#region New game
	/// <summary>
	/// The main menu's "NewGame": a new selection (the super weapons chosen before kept) on the
	/// selection screen.
	/// </summary>
	public void NewGame() {
		SuperWeaponTypes[] weapons = PlayerSelection.Instance.ChosenWeapons;
		PlayerSelection.Instance.Reset();
		PlayerSelection.Instance.ChosenWeapons = weapons;
		SwitchMenu(MainMenus.Select_1d.ToString());
	}

	/// <summary>
	/// The selection screen's start: the chosen alliances used, a new game.
	/// </summary>
	public void StartNewGame() {
		UsedAlliances.GetInstance().Reset();
		UsedAlliances.GetInstance().UseAlliance(PlayerSelection.Instance.AllianceName);
		foreach (UsedAlliances.AllianceName enemy in PlayerSelection.Instance.EnemyAllianceNameList) {
			UsedAlliances.GetInstance().UseAlliance(enemy);
		}
		// false: a new game, not a restart from a saved one (PlayerSelection.Load passes true).
		Shell.Instance.Game.StartGame(false);
	}

	/// <summary>
	/// The logo and the intro's rockets: shown in the main menu, gone in a game.
	/// </summary>
	private void ShowIntro(bool show) {
		IntroRocketLauncher intro = FindObjectOfType<IntroRocketLauncher>();
		intro.launching = show;
		if (show) {
			LogoController.Instance.ShowLogo();
		} else {
			LogoController.Instance.HideLogo();
			intro.DestroyMyRockets();
		}
	}

	/// <summary>
	/// A tap on the premium link: the premium edition's page in the store.
	/// </summary>
	public void OpenPremiumLink() {
		Application.OpenURL(Shell.Instance.StoreManager.GetPremiumLink());
	}
	#endregion

	#region Options
	public static int MusicVolume {
		get { return PlayerPrefsCommon.GetInt(PP_MUSIC_VOLUME_KEY, OPTION_STEPS); }
	}

	public static int SfxVolume {
		get { return PlayerPrefsCommon.GetInt(PP_SFX_VOLUME_KEY, OPTION_STEPS); }
	}

	public static int ZoomStrength {
		get { return PlayerPrefsCommon.GetInt(PP_ZOOM_STRENGTH_KEY, DEFAULT_ZOOM_STRENGTH); }
	}

	public void Do_MusicVolUp() { SetMusicVolume(MusicVolume + 1); }
	public void Do_MusicVolDown() { SetMusicVolume(MusicVolume - 1); }
	public void Do_SfxVolUp() { SetSfxVolume(SfxVolume + 1); }
	public void Do_SfxVolDown() { SetSfxVolume(SfxVolume - 1); }
	public void Do_ZoomStrengthUp() { SetZoomStrength(ZoomStrength + 1); }
	public void Do_ZoomStrengthDown() { SetZoomStrength(ZoomStrength - 1); }

	public void SetMusicVolume(int value) {
		Keep(PP_MUSIC_VOLUME_KEY, Mathf.Clamp(value, 0, OPTION_STEPS));
		ApplyVolumes();
		if (OptionsMusicVolUpdated != null) {
			OptionsMusicVolUpdated(MusicVolume);
		}
	}

	public void SetSfxVolume(int value) {
		Keep(PP_SFX_VOLUME_KEY, Mathf.Clamp(value, 0, OPTION_STEPS));
		ApplyVolumes();
		if (OptionsSfxVolUpdated != null) {
			OptionsSfxVolUpdated(SfxVolume);
		}
	}

	public void SetZoomStrength(int value) {
		Keep(PP_ZOOM_STRENGTH_KEY, Mathf.Clamp(value, 0, OPTION_STEPS - 1));
		if (OptionsZoomStrengthUpdated != null) {
			OptionsZoomStrengthUpdated(ZoomStrength + 1);
		}
	}

	/// <summary>
	/// Shows the kept values on the bars.
	/// </summary>
	public void UpdateOptionBars() {
		if (OptionsMusicVolUpdated != null) {
			OptionsMusicVolUpdated(MusicVolume);
		}
		if (OptionsSfxVolUpdated != null) {
			OptionsSfxVolUpdated(SfxVolume);
		}
		if (OptionsZoomStrengthUpdated != null) {
			OptionsZoomStrengthUpdated(ZoomStrength + 1);
		}
	}

	private static void Keep(string key, int value) {
		PlayerPrefsCommon.SetInt(key, value);
		PlayerPrefsCommon.Save();
	}

	private void ApplyVolumes() {
		if (Shell.Instance != null && Shell.Instance.sm != null) {
			Shell.Instance.sm.SetVolumes((float)MusicVolume / OPTION_STEPS, (float)SfxVolume / OPTION_STEPS);
		}
	}
	#endregion
}
