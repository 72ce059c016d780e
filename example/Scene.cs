using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Models;

/// <summary>
/// The scene, built in code as the editor would have saved it: the objects the scripts find by name,
/// with the components, children and public fields they expect. Every root is built inactive and
/// wired, then switched on in an order that gives each Awake/OnEnable what it looks for; Start and
/// the frames follow through EngineLoop.Step. Placeholder art (the globe's nation colours, blank
/// sprites) is made here.
/// </summary>
public static class Scene
{
	public const float GlobeRadius = 100f;
	public const int TextureWidth = 256, TextureHeight = 128;

	/// <summary>The alliances of the world, each at the place NationRotations turns to, with two nations.</summary>
	public static readonly (UsedAlliances.AllianceName alliance, float lat, float yaw, string[] nations)[] World = {
		(UsedAlliances.AllianceName.USA, 36.8f, 8.3f, new[] { "USA", "Canada" }),
		(UsedAlliances.AllianceName.Brasil, -11.2f, 323f, new[] { "Brasil", "Argentina" }),
		(UsedAlliances.AllianceName.WesternEurope, 42.6f, 269f, new[] { "France", "Germany" }),
		(UsedAlliances.AllianceName.SouthAfrica, -25.2f, 248.2f, new[] { "SouthAfrica", "Namibia" }),
		(UsedAlliances.AllianceName.Russia, 55f, 207.8f, new[] { "Russia", "Ukraine" }),
		(UsedAlliances.AllianceName.IndiaPakistan, 19.2f, 194.6f, new[] { "India", "Pakistan" }),
		(UsedAlliances.AllianceName.China, 32.2f, 168.6f, new[] { "China", "Taiwan" }),
		(UsedAlliances.AllianceName.NorthKorea, 37.2f, 145.6f, new[] { "NorthKorea", "Mongolia" }),
		(UsedAlliances.AllianceName.Australia, -26.4f, 137.6f, new[] { "Australia", "NewZealand" }),
		(UsedAlliances.AllianceName.Israel, 33.9f, 235.7f, new[] { "Israel", "Jordan" }),
		(UsedAlliances.AllianceName.Iran, 32.2f, 217.5f, new[] { "Iran", "Iraq" }),
		(UsedAlliances.AllianceName.Kazakhstan, 45.2f, 200.5f, new[] { "Kazakhstan", "Uzbekistan" }),
	};

	/// <summary>The scene's roots, in the order they were built.</summary>
	public static readonly List<GameObject> Roots = new List<GameObject>();

	/// <summary>The prefab templates registered with Resources (not in the scene).</summary>
	public static readonly List<GameObject> Prefabs = new List<GameObject>();

	/// <summary>A phone (4.1 in wide) or a pad (7.8 in wide) screen, which Shell picks its layout by.</summary>
	public static void SetScreen(bool pad)
	{
		if (pad)
			Screen.SetSize(2048, 1536, 264f);
		else
			Screen.SetSize(1334, 750, 326f);
	}

	/// <summary>The loader scene of the Android build: FetchOBB, which loads the game's scene (Build) once the expansion file is there.</summary>
	public static void BuildLoader()
	{
		Roots.Clear();
		GameObject loader = Root("Loader");
		loader.AddComponent<Loader.FetchOBB>();
		loader.SetActive(true);
	}

	/// <summary>Registers the prefabs, builds every root inactive, then activates them in order.</summary>
	public static void Build()
	{
		Roots.Clear();
		Prefabs.Clear();
		GameObject fonts = Root("Fonts");
		foreach (string f in new[] { "standardWhite", "standardBlue", "ruWhite", "ruBlue", "cnTraditionalWhite", "cnTraditionalBlue",
			"cnSimplifiedWhite", "cnSimplifiedBlue", "koWhite", "koBlue", "thaiWhite", "thaiBlue", "jpWhite", "jpBlue" })
			Child(fonts, f).AddComponent<tk2dFontData>();
		whiteFont = fonts.transform.Find("standardWhite").GetComponent<tk2dFontData>();
		RegisterPrefabs();

		GameObject earth = BuildEarth();
		GameObject game = BuildGame(fonts);
		GameObject player = Root("Player1Control");
		player.AddComponent<Controllers.HumanPlayerController>();
		player.AddComponent<PlayerView>().lookUp = earth.GetComponentInChildren<LookUpTextureColor>(true);
		GameObject uiPad = BuildUICamera("UICamera");
		GameObject uiPhone = BuildUICamera("UICamera_iPhone");
		GameObject radialPad = Root("RadialMenu");
		radialPad.AddComponent<radialmaster>();
		GameObject radialPhone = Root("RadialMenu_iPhone");
		radialPhone.AddComponent<radialmaster>();
		GameObject shell = BuildShell(uiPad, uiPhone, radialPad, radialPhone);
		GameObject mainCamera = BuildMainCamera(earth);
		foreach (GameObject ui in new[] { uiPad, uiPhone })
			ui.GetComponent<Menuswitcher>().nationRotations = mainCamera.GetComponent<NationRotations>();
		BuildEffects(earth, mainCamera.GetComponent<Camera>(), shell.GetComponent<Shell>().sm);
		BuildHud(out GameObject hudCamera);
		// The map highlight that the highlight button shows in its burn material.
		HighlightController highlight = hudCamera.GetComponentInChildren<HighlightController>(true);
		highlight.HighlighterParent = Child(earth, "Highlighter");
		highlight.HighlighterParent.AddComponent<MeshRenderer>();
		highlight.HighlighterParent.SetActive(false);
		highlight.BurnMaterial = new Material(Shader.Find("Standard")) { name = "Burn" };
		GameObject input = Root("InputManager");
		input.AddComponent<InputManager>();
		GameObject scroll = Root("ScrollWheelRecognizer");
		scroll.AddComponent<ScrollWheelRecognizer>();
		GameObject intro = Root("IntroRocketLauncher");
		IntroRocketLauncher launcher = intro.AddComponent<IntroRocketLauncher>();
		launcher.texlooker = earth.GetComponentInChildren<LookUpTextureColor>(true);
		launcher.launching = true;
		GameObject logo = Root("Logo");
		logo.AddComponent<Animation>();
		Text(Child(logo, "LogoContainer"), "logo");
		logo.AddComponent<LogoController>();
		GameObject extras = BuildServices();

		// Switched on in the order their Awake/OnEnable need each other; the UI cameras and radial
		// menus stay off: Shell switches on the one it keeps.
		foreach (GameObject root in new[] { fonts, earth, game, player, shell, mainCamera, hudCamera, input, scroll, intro, logo, extras })
			root.SetActive(true);
	}

	#region the world
	static GameObject BuildEarth()
	{
		GameObject earth = Root("Earth");
		earth.tag = "fng";
		GameObject globe = Child(earth, "Globe");
		globe.tag = "selector";
		globe.transform.localScale = Vector3.one * (GlobeRadius * 2f);
		globe.AddComponent<MeshCollider>();
		Texture2D tex = new Texture2D(TextureWidth, TextureHeight);
		Color32 ocean = new Color32(0, 0, 64, 255);
		for (int x = 0; x < TextureWidth; x++)
			for (int y = 0; y < TextureHeight; y++)
				tex.SetPixel(x, y, ocean);
		Renderer renderer = globe.AddComponent<MeshRenderer>();
		renderer.material = new Material(Shader.Find("Standard"));
		renderer.material.mainTexture = tex;
		LookUpTextureColor lookUp = globe.AddComponent<LookUpTextureColor>();
		lookUp.RaycastLayerMask = -1;
		globe.AddComponent<WriteTextureColor>();
		// Active now, so that the raycasts below find it; its scripts start with the first frame.
		globe.transform.parent = null;
		globe.SetActive(true);

		int index = 0;
		foreach (var a in World)
		{
			GameObject allianceGO = Child(earth, "Alliance_" + a.alliance);
			AllianceView allianceView = allianceGO.AddComponent<AllianceView>();
			allianceView.allianceName = a.alliance;
			// The alliance's emblem on the surface, between its nations.
			allianceView.legacyAllianceEmblem = Child(allianceGO, "Emblem");
			allianceView.legacyAllianceEmblem.transform.position = Quaternion.Euler(90f - a.lat, 180f + a.yaw, 0f) * Vector3.up * GlobeRadius;
			for (int n = 0; n < a.nations.Length; n++)
			{
				// A nation sits on the surface, its up the outward normal, at lat/lon where lon is
				// 180 + the yaw NationRotations turns the camera to for its alliance.
				float lon = 180f + a.yaw + (n == 0 ? -5f : 5f);
				float lat = a.lat + (n == 0 ? 2f : -2f);
				GameObject nationGO = Child(allianceGO, a.nations[n]);
				nationGO.transform.rotation = Quaternion.Euler(90f - lat, lon, 0f);
				nationGO.transform.position = nationGO.transform.up * GlobeRadius;
				Color32 colour = new Color32((byte)(40 + index * 8), (byte)(230 - index * 7), (byte)(90 + index * 5), 255);
				Paint(tex, nationGO.transform.position, colour);
				NationView nationView = nationGO.AddComponent<NationView>();
				nationView.allianceName = a.alliance;
				nationView.nationName = a.nations[n];
				nationView.progressbar = BuildProgressbar(nationGO);
				index++;
			}
		}
		tex.Apply();
		globe.transform.parent = earth.transform;
		return earth;
	}

	/// <summary>Paints a small disc of the nation's colour where a ray down onto the globe at that point lands.</summary>
	static void Paint(Texture2D tex, Vector3 surfacePoint, Color32 colour)
	{
		RaycastHit hit;
		if (!Physics.Raycast(surfacePoint * 2f, surfacePoint * -1f, out hit))
			throw new Exception("scene: no globe under " + surfacePoint);
		int cx = Mathf.RoundToInt(hit.textureCoord.x * tex.width), cy = Mathf.RoundToInt(hit.textureCoord.y * tex.height);
		for (int dx = -2; dx <= 2; dx++)
			for (int dy = -2; dy <= 2; dy++)
				if (dx * dx + dy * dy <= 5)
					tex.SetPixel(((cx + dx) % tex.width + tex.width) % tex.width, Mathf.Clamp(cy + dy, 0, tex.height - 1), colour);
	}

	/// <summary>A nation's bar: back, front, bonus icon and sixteen rocket slots.</summary>
	static Progressbar BuildProgressbar(GameObject nation)
	{
		GameObject go = Child(nation, "Progressbar");
		Progressbar bar = go.AddComponent<Progressbar>();
		bar.back = Sprite<tk2dSlicedSprite>(Child(go, "Back"));
		bar.front = Sprite<tk2dSlicedSprite>(Child(go, "Front"));
		bar.bonusicon = Sprite<tk2dSprite>(Child(go, "BonusIcon"));
		bar.rockets = new tk2dSprite[16];
		for (int i = 0; i < bar.rockets.Length; i++)
			bar.rockets[i] = Sprite<tk2dSprite>(Child(go, "Rocket" + i));
		return bar;
	}

	static GameObject BuildGame(GameObject fonts)
	{
		GameObject game = Root("Game");
		game.AddComponent<GameView>();
		game.AddComponent<Localization.LocalizationManager>();
		game.AddComponent<Evdarel.Integrations.MailChimp>();
		FontSwitcher fontSwitcher = game.AddComponent<FontSwitcher>();
		foreach (FieldInfo f in typeof(FontSwitcher).GetFields())
			if (f.FieldType == typeof(tk2dFontData))
				f.SetValue(fontSwitcher, fonts.transform.Find(f.Name).GetComponent<tk2dFontData>());
		return game;
	}

	/// <summary>
	/// The camera the player sees the globe through: NationRotations turns it in the menus, TBOrbitMod
	/// (off until a game starts, which switches the two) in the game.
	/// </summary>
	static GameObject BuildMainCamera(GameObject earth)
	{
		GameObject go = Root("Main Camera");
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0f, 0f, -300f);
		go.AddComponent<Camera>();
		TBOrbitMod orbit = go.AddComponent<TBOrbitMod>();
		orbit.target = earth.transform;
		orbit.enabled = false;
		go.AddComponent<NationRotations>();
		OrbitLocations locations = go.AddComponent<OrbitLocations>();
		locations.ZoomLevels = new float[] { 150f, 200f, 300f, 400f };
		locations.savedInfo = Text(Child(go, "SavedInfo"), string.Empty);
		return go;
	}

	static GameObject BuildShell(GameObject uiPad, GameObject uiPhone, GameObject radialPad, GameObject radialPhone)
	{
		GameObject go = Root("Shell");
		StoreManager store = go.AddComponent<StoreManager>();
		store.CurrentStore = StoreManager.StoreEnum.GOOGLE_PLAY_STORE;
		store.PremiumLinks = new List<PremiumStoreLink> { new PremiumStoreLink { StoreType = StoreManager.StoreEnum.GOOGLE_PLAY_STORE, URL = "http://localhost/premium" } };
		GameObject sound = Child(go, "SoundMachine");
		GameObject music = Child(sound, "MusicTrack");
		AudioSource track = music.AddComponent<AudioSource>();
		track.enabled = false;
		SoundMachine sm = sound.AddComponent<SoundMachine>();
		sm.MusicTrack = track;
		GameObject analytics = Child(go, "Analytics");
		Shell shell = go.AddComponent<Shell>();
		shell.StoreManager = store;
		shell.sm = sm;
		shell.AnalyticsGameObject = analytics;
		shell.uiCamPad = uiPad;
		shell.uiCamPhone = uiPhone;
		shell.radialPad = radialPad;
		shell.radialPhone = radialPhone;
		return go;
	}
	#endregion

	#region the menus (one set under each UI camera; Shell keeps one)
	static GameObject BuildUICamera(string name)
	{
		GameObject cam = Root(name);
		Camera camera = cam.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 1f;
		cam.transform.position = new Vector3(0f, 0f, -10f);

		// The menu parents Menuswitcher switches between; [5] is the one an overlay hides.
		string[] menus = { "Menu_Main", "Menu_Select", "Menu_Options", "Menu_Pause", "Menu_Credits", "Menu_Ingame" };
		GameObject[] parents = new GameObject[menus.Length];
		for (int i = 0; i < menus.Length; i++)
			parents[i] = Child(cam, menus[i]);
		Menuswitcher switcher = cam.AddComponent<Menuswitcher>();
		switcher.vectorparents = parents;
		Clickable(Label(parents[0], "NewGame", "MENU_NewGame")).OnClick += switcher.NewGame;
		tk2dUIItem newsletter = Clickable(Label(parents[0], "Newsletter", "MENU_Newsletter"));
		// Quitting is for desktops, sharing (SocialMedia) for phones and pads.
		GameObject quit = Text(Child(parents[0], "Quit"), "quit").gameObject;
		quit.AddComponent<PCMacOnly>();
		MobileBrancher brancher = parents[0].AddComponent<MobileBrancher>();
		brancher.desktopOnly = new[] { quit };
		brancher.mobileOnly = new[] { Text(Child(parents[0], "Share"), "share").gameObject };
		Text(Child(parents[4], "Credits"), "credits").gameObject.AddComponent<CreditsRotate>();
		cam.AddComponent<ToolKit2DInitalizer>();

		GameObject options = parents[2];
		Bar<MusicVolumeBar>(options, "MusicVolumeBar");
		Label(options, "MusicLabel", "OPT_Music");
		Bar<SfxVolumeBar>(options, "SfxVolumeBar");
		Label(options, "SfxLabel", "OPT_Sfx");
		Bar<ZoomStrenghtBar>(options, "ZoomStrengthBar");
		Label(options, "ZoomStrengthLabel", "OPT_ZoomStrength");

		SaveLoadUIWrapper load = Child(parents[0], "SaveLoad_Load").AddComponent<SaveLoadUIWrapper>();
		load.state = SaveLoadUIWrapper.BtnState.LOAD;
		load.loadBtn = Button(load.gameObject, "Do_Load_", "MENU_Load");
		SaveLoadUIWrapper cont = Child(parents[0], "SaveLoad_Continue").AddComponent<SaveLoadUIWrapper>();
		cont.state = SaveLoadUIWrapper.BtnState.CONTINUE;
		cont.loadBtn = Button(cont.gameObject, "Do_Continue_", "MENU_Continue");
		SaveLoadUIWrapper save = Child(parents[3], "SaveLoad_Save").AddComponent<SaveLoadUIWrapper>();
		save.state = SaveLoadUIWrapper.BtnState.SAVE;
		save.saveBtn = Button(save.gameObject, "Do_Save_", "MENU_Save");
		SaveLoadUIWrapperBoth both = Child(parents[3], "SaveLoad_Both").AddComponent<SaveLoadUIWrapperBoth>();
		both.loadBtn = Button(both.gameObject, "Do_LoadGame_", "MENU_Load");
		both.saveBtn = Button(both.gameObject, "Do_SaveGame_", "MENU_Save");

		GameObject trick = Child(parents[3], "TrickUIWrapper");
		TrickUIWrapper trickWrapper = trick.AddComponent<TrickUIWrapper>();
		trickWrapper.menueswitcher = switcher;
		trickWrapper.trickBtn = Button(trick, "Do_Trick_", null);

		BuildSuperWeaponScreen(parents[1]);
		Button(parents[1], "Do_StartGame_", "MENU_OK").OnClick += switcher.StartNewGame;
		newsletter.OnClick += BuildMailChimpOverlay(cam).Show;

		GameObject version = Child(parents[0], "VersionNumber");
		VersionNumber versionNumber = version.AddComponent<VersionNumber>();
		versionNumber.textField = Text(version, string.Empty);
		versionNumber.GUICam = camera;
		versionNumber.defaultText = "v%version% (%buildnr%.%patchnr%)";
		// The label's two places in its corner: higher in the free edition, where the premium link shows.
		VersionOffset offset = version.AddComponent<VersionOffset>();
		offset.PremiumOffset = new Vector3(-0.1f, 0.1f, 0f);
		offset.FreeOffset = new Vector3(-0.1f, 0.3f, 0f);
		GameObject premium = Text(Child(parents[0], "PremiumLink"), "premium").gameObject;
		premium.AddComponent<PremiumLinkController>();
		Clickable(premium).OnClick += switcher.OpenPremiumLink;
		return cam;
	}

	static void Bar<T>(GameObject parent, string name) where T : OptionsBar
	{
		GameObject go = Child(parent, name);
		GameObject holder = Child(go, "Bars");
		for (int i = 0; i < 10; i++)
			Sprite<tk2dSprite>(Child(holder, "Bar" + i));
		go.AddComponent<T>().barsHolder = holder.transform;
	}

	static void BuildSuperWeaponScreen(GameObject parent)
	{
		GameObject go = Child(parent, "SuperWeaponScreen");
		var screen = go.AddComponent<FirstStrike.Player.SuperWeapon.SuperWeaponScreen>();
		screen.highlighters = new[] { Child(go, "Highlighter0"), Child(go, "Highlighter1") };
		int id = 0;
		foreach (SuperWeaponTypes type in Enum.GetValues(typeof(SuperWeaponTypes)))
		{
			if (type == SuperWeaponTypes.NONE)
				continue;
			GameObject b = Child(go, "SW_" + type);
			b.transform.localPosition = new Vector3(-0.8f + 0.4f * id, -0.5f, 0f);
			b.AddComponent<BoxCollider>();
			b.AddComponent<tk2dUIItem>();
			Sprite<tk2dSprite>(Child(b, "Button"));
			Sprite<tk2dSprite>(Child(b, "Lock"));
			Text(Child(b, "Label"), type.ToString());
			SuperWeaponButton button = b.AddComponent<SuperWeaponButton>();
			button.weaponType = type;
			button.unselectedID = tk2dSpriteCollectionData.Default.GetSpriteIdByName(type + "_unselected");
			button.selectedID = tk2dSpriteCollectionData.Default.GetSpriteIdByName(type + "_selected");
			id++;
		}
	}

	static FirstStrike.UI.Overlays.MailChimpSignupOverlay BuildMailChimpOverlay(GameObject cam)
	{
		GameObject go = Child(cam, "MailChimpSignupOverlay");
		go.transform.localPosition = new Vector3(100f, 0f, 0f);
		var overlay = go.AddComponent<FirstStrike.UI.Overlays.MailChimpSignupOverlay>();
		GameObject signup = Child(go, "SignupGroup");
		GameObject response = Child(go, "ResponseGroup");
		overlay.signupGroup = signup;
		overlay.responseGroup = response;
		overlay.buttonFirstName = Button(signup, "Do_FirstNamePress_", null);
		overlay.signupFirstName = overlay.buttonFirstName.GetComponentInChildren<tk2dTextMesh>(true);
		overlay.buttonLastName = Button(signup, "Do_LastNamePress_", null);
		overlay.signupLastName = overlay.buttonLastName.GetComponentInChildren<tk2dTextMesh>(true);
		overlay.buttonEMail = Button(signup, "Do_EMailPress_", null);
		overlay.signupEMail = overlay.buttonEMail.GetComponentInChildren<tk2dTextMesh>(true);
		overlay.bgEmailButton = Sprite<tk2dSlicedSprite>(Child(overlay.buttonEMail.gameObject, "Background"));
		overlay.buttonOk = Button(signup, "Do_MCOk_", "MENU_OK");
		overlay.buttonCancel = Button(signup, "Do_MCCancel_", "MENU_Cancel");
		overlay.responseMessage = Text(Child(response, "ResponseMessage"), string.Empty);
		overlay.buttonCloseInResponse = Button(response, "Do_MCClose_", "MENU_Back");
		response.SetActive(false);
		return overlay;
	}
	#endregion

	#region effects
	/// <summary>
	/// The globe's turning parts, the nations' bars facing the camera, and the prefabs the game
	/// spawns: each nation's rocket (with the stage it drops at the launch and its explosion where it
	/// lands) and the expander an expansion shows; their sounds are the sound machine's effects.
	/// </summary>
	static void BuildEffects(GameObject earth, Camera camera, SoundMachine sm)
	{
		Child(earth, "Clouds").AddComponent<EulerAnglesRotate>();
		GameObject satellite = Child(Child(earth, "SatelliteOrbit"), "Satellite");
		satellite.transform.parent.gameObject.AddComponent<orbit>();
		satellite.transform.localPosition = new Vector3(0f, 0f, -130f);
		satellite.AddComponent<lookatacore>().updating = true;

		GameObject stage = Prefab("Stage");
		Rocket_fadeintoNothingness fade = stage.AddComponent<Rocket_fadeintoNothingness>();
		fade.fadetime = 2f;
		fade.newMaterial = new Material(Shader.Find("Standard"));
		fade.exhausts = new ParticleSystem[0];
		fade.detachsound = stage.AddComponent<AudioSource>();
		GameObject explosion = Prefab("Explosion");
		sclaeanddestroy blast = explosion.AddComponent<sclaeanddestroy>();
		blast.startscale = 1f;
		blast.endscale = 10f;
		blast.time = 1f;
		GameObject ring = Child(explosion, "Shockwave");
		ring.AddComponent<MeshRenderer>();
		torrusdestroy torus = ring.AddComponent<torrusdestroy>();
		torus.endscale = 2f;
		torus.time = 0.8f;
		sm.SfxTracks = new[] { fade.detachsound, explosion.AddComponent<AudioSource>() };
		GameObject rocket = Prefab("Rocket");
		Weapon weapon = rocket.AddComponent<Weapon>();
		weapon.stagePrefab = stage;
		weapon.explosionPrefab = explosion;
		// The arrow's x, which BurnSetUp moves it along, points at the target.
		GameObject expander = Prefab("Expander");
		expander.AddComponent<BurnSetUp>().arrow = Child(expander, "Arrow").transform;
		expander.transform.GetChild(0).localRotation = Quaternion.Euler(0f, -90f, 0f);
		foreach (GameObject go in new[] { stage, explosion, rocket, expander })
		{
			Resources.RegisterPrefab(go.name, go);
			Prefabs.Add(go);
		}
		foreach (NationView nation in earth.GetComponentsInChildren<NationView>(true))
		{
			nation.gameObject.AddComponent<RocketBase>().rocketPrefab = rocket;
			nation.expanderPrefab = expander;
			nation.progressbar.gameObject.AddComponent<CameraFacingBillboard>().m_Camera = camera;
		}
	}

	/// <summary>A prefab template with a renderer, inactive until it is registered.</summary>
	static GameObject Prefab(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.AddComponent<MeshRenderer>();
		return go;
	}
	#endregion

	#region the HUD
	static GameObject BuildHud(out GameObject hudCamera)
	{
		hudCamera = Root("HUDCamera");
		Camera camera = hudCamera.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 1f;
		hudCamera.transform.position = new Vector3(0f, 0f, -10f);
		GameObject go = Child(hudCamera, "HUD");

		HudButton<FirstStrikeController>(go, "Do_NewFirstStrike_", 0, b => {
			b.minirockets = new tk2dSprite[9];
			GameObject minis = Child(b.gameObject, "Minirockets");
			for (int i = 1; i <= 9; i++)
				Sprite<tk2dSprite>(Child(minis, "Rocket" + i));
		});
		HudButton<HighlightController>(go, "Do_NewHighlight_", 1, null);
		HudButton<SuperWeaponController>(go, "Do_NewSuperWeapon_0", 2, b => b._slot = SuperWeaponController.SWSlots.SLOT_0);
		HudButton<SuperWeaponController>(go, "Do_NewSuperWeapon_1", 3, b => b._slot = SuperWeaponController.SWSlots.SLOT_1);
		HudButton<NAPController>(go, "Do_NewNAP_", 4, null);

		GameObject napDebug = Child(go, "NAPDebug");
		napDebug.AddComponent<NAPDebug>().output = Text(napDebug, string.Empty);

		go.AddComponent<HUD>().GUICam = camera;
		return go;
	}

	/// <summary>A HUD button: "Button", "Lock", "Status", a ProgressbarMenu, a collider and a tk2dUIItem.</summary>
	static void HudButton<T>(GameObject hud, string name, int row, Action<T> setup) where T : HUDButton
	{
		GameObject go = Child(hud, name);
		go.transform.localPosition = new Vector3(0.8f, 0.8f - 0.3f * row, 0f);
		go.AddComponent<BoxCollider>();
		go.AddComponent<tk2dUIItem>();
		Sprite<tk2dSprite>(Child(go, "Button"));
		Sprite<tk2dSprite>(Child(go, "Lock"));
		Text(Child(go, "Status"), string.Empty);
		GameObject bar = Child(go, "ProgressbarMenu");
		tk2dSlicedSprite front = Sprite<tk2dSlicedSprite>(Child(bar, "Front"));
		Sprite<tk2dSlicedSprite>(Child(bar, "Back"));
		bar.AddComponent<ProgressbarMenu>().front = front;
		// Components are added while the root is off, so the fields are set before Awake runs.
		T button = go.AddComponent<T>();
		if (setup != null)
			setup(button);
	}
	#endregion

	#region services
	static GameObject BuildServices()
	{
		GameObject go = Root("Services");
		Child(go, "IAP").AddComponent<Evdarel.Billing.IAPBillingManager>().IAPEnabled = true;
		Child(go, "LicenseCheck").AddComponent<GoogleLicensing.v2LicenseCheck>();
		Child(go, "Steam").AddComponent<SteamStatsAndAchievements>();
		go.transform.Find("Steam").gameObject.AddComponent<SteamScript>();
		GameObject cell = new GameObject("GridCell");
		cell.SetActive(false);
		Child(cell, "Text").AddComponent<UnityEngine.UI.Text>();
		Resources.RegisterPrefab("GridCell", cell);
		Prefabs.Add(cell);
		BetaOverlayController beta = Child(go, "BetaOverlay").AddComponent<BetaOverlayController>();
		beta.GridCellPrefab = cell;
		beta.CellAmount = 4;
		return go;
	}

	/// <summary>The prefabs Resources.Load asks for, as inactive templates.</summary>
	static void RegisterPrefabs()
	{
		foreach (string name in new[] { "AlertView", "AlertViewMobile" })
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			Text(Child(go, "Headline"), string.Empty);
			Text(Child(go, "Text"), string.Empty);
			Child(go, "Image").AddComponent<MeshRenderer>();
			Button(go, "Button", null);
			go.AddComponent<AlertView>();
			Resources.RegisterPrefab(name, go);
			Prefabs.Add(go);
		}
		// The satellite: a hinge, turning about z, holds one turning about x, which holds the body on
		// its orbit (scaled to lie outside the globe), the pod it drops and the part that detaches.
		GameObject sat = new GameObject("Satellite"), detach = new GameObject("SatelliteDetach");
		sat.SetActive(false);
		detach.SetActive(false);
		SattelitePath path = sat.AddComponent<SattelitePath>();
		path.myHinge = Child(sat, "Hinge").transform;
		path.MyABHinge = Child(path.myHinge.gameObject, "ABHinge").transform;
		path.theSatelite = Child(path.MyABHinge.gameObject, "Body");
		path.theSatelite.transform.localPosition = new Vector3(0f, 0f, 47f);
		path.thePod = Child(path.theSatelite, "Pod");
		path.particleCharger = Child(sat, "Charger");
		path.particleFire = Child(sat, "Fire");
		path.particleReady = Child(sat, "Ready");
		path.satAnimator = sat.AddComponent<Animator>();
		sat.transform.localScale = Vector3.one * 3f;
		detach.AddComponent<MeshRenderer>();
		Rocket_fadeintoNothingness fade = detach.AddComponent<Rocket_fadeintoNothingness>();
		fade.fadetime = 2f;
		fade.exhausts = new ParticleSystem[0];
		fade.newMaterial = new Material(Shader.Find("Standard"));
		path.theDetach = detach;
		Resources.RegisterPrefab("Satellite", sat);
		Resources.RegisterPrefab("SatelliteDetach", detach);
		Prefabs.Add(sat);
		Prefabs.Add(detach);
	}
	#endregion

	#region helpers
	static tk2dFontData whiteFont;

	static GameObject Root(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		Roots.Add(go);
		return go;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	static T Sprite<T>(GameObject go) where T : tk2dBaseSprite
	{
		go.AddComponent<MeshRenderer>();
		return go.AddComponent<T>();
	}

	/// <summary>A text mesh in the standard white font.</summary>
	static tk2dTextMesh Text(GameObject go, string text)
	{
		go.AddComponent<MeshRenderer>();
		tk2dTextMesh mesh = go.AddComponent<tk2dTextMesh>();
		mesh.text = text;
		mesh.maxChars = 64;
		mesh.font = whiteFont;
		mesh.Commit();
		return mesh;
	}

	static GameObject Label(GameObject parent, string name, string id)
	{
		tk2dTextMesh mesh = Text(Child(parent, name), string.Empty);
		mesh.gameObject.AddComponent<LocalizeThis>().myID = id;
		return mesh.gameObject;
	}

	/// <summary>A menu entry a tap lands on: a collider and a tk2dUIItem.</summary>
	static tk2dUIItem Clickable(GameObject go)
	{
		go.AddComponent<BoxCollider>();
		return go.AddComponent<tk2dUIItem>();
	}

	/// <summary>A tk2d UI button: a collider and a tk2dUIItem, a sprite as first child and a label (localised by key, where one is given).</summary>
	static tk2dUIItem Button(GameObject parent, string name, string key)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<BoxCollider>();
		Sprite<tk2dSprite>(Child(go, "Sprite"));
		tk2dTextMesh label = Text(Child(go, "Label"), string.Empty);
		if (key != null)
			label.gameObject.AddComponent<LocalizeThis>().myID = key;
		return go.AddComponent<tk2dUIItem>();
	}
	#endregion
}
