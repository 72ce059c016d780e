using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Models;
using CydaNix;

public sealed class Shell : MonoBehaviour {
	static Shell _instance;
	GameModel _game;

	public StoreManager StoreManager;

	// alert view stuff for the screenshot feature
	private GameObject alertViewGO;
	private float alertViewTimescaleStore;

	void Awake() {
		DontDestroyOnLoad(this);
		if (_instance == null) {
			_instance = this;
		}
		SetDevice();
	}

	private AudioSource musicplayer;
	public SoundMachine sm;

	CydaNix.PlayerPrefsCommon pPrefsCommon;

	//Settings
	public GameObject uiCamPhone;
	public GameObject uiCamPad;

	public GameObject radialPhone;
	public GameObject radialPad;

	public bool TESTING_ONLY_IsIPhone;

	[Tooltip("Set to true to use the mobile branch in the editor in any case")]
	public bool TESTING_ONLY_SetMobileBranch;

	private bool _isMobileLayout = false;
	private GameObject _uiCam;
	private Menuswitcher _menuswitcher;
	private GameObject _radialmenu;
	private radialmaster _radialmaster;

	public static event Action GameIsSetUp;
	public GameObject AnalyticsGameObject;

	public bool AnalyticsEnabled { get; private set;}
	public void SetAnalytics(bool ga) {
		int val = 1;
		if (ga) {
			val = 1;
		}else{
			val = 0;
		}
		AnalyticsEnabled = ga;
		PlayerPrefs.SetInt("analytics", val);

		if (ga) {
			AnalyticsGameObject.SetActive(true);
			// USE THE FLURRY API KEY OR YOU WILL NEVER GET ANY ANALYTICS FROM COMPONENTS LIKE THIS
			AnalyticsCommon.startSession(Settings.FLURRY_API_KEY);
		}else{
			AnalyticsCommon.stopSession();
			AnalyticsGameObject.SetActive(false);
		}
	}

	private void Start()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		if(Application.genuineCheckAvailable)
		{
			if(Application.genuine)
			{
				// its genuine!
				StartApp();
			}
			else
			{
				ByeBye();
			}
		}
		else
		{
			// can't check
			StartApp();
		}
	}

	void OnDestroy() {
		CleanUpApp();
	}

	private void StartApp() {
		_game = new GameModel ();
		GameView gameView = GameObject.Find ("Game").GetComponent<GameView> ();
		gameView.model = _game;
		_game.SetView (gameView);

		AI.DecisionMap.Instance.SetupGameModel(_game);
		AI.RocketMap.Instance.SetupGameModel(_game);

		pPrefsCommon = new CydaNix.PlayerPrefsCommon();


		int analytics = PlayerPrefs.GetInt("analytics", 1);
		bool analyticsEnabled = analytics>0 ? true:false;
		SetAnalytics(analyticsEnabled);

		musicplayer = sm.MusicTrack;
		musicplayer.enabled = true;

		SocialMedia.Instance.Init();

		if (GameIsSetUp != null) {
			GameIsSetUp();
		}
	}

	private void ByeBye() {
	}

	void OnApplicationPause (bool pauseStatus) {
		if(pauseStatus == true) {
			// we went to the background
			SaveLoad.SaveForContinue(float.NaN);
		}else{
			// we came back!
		}
	}

	void OnApplicationFocus( bool focused ) {
		if (!focused) {
			// lost focus 
			SaveLoad.SaveForContinue(float.NaN);
		}
	}

	void OnApplicationQuit()
	{
		SaveLoad.SaveForContinue(float.NaN);
	}

	public static bool IsTablet() {
		bool isTablet = false;
		float dpi = Screen.dpi;
		float dpWidth = Screen.width / dpi;
			
		if (dpWidth > 6) {
			isTablet = true;
		}

		return isTablet;
	}

    void SetDevice() {
		if (GameObject.Find ("UICamera") || GameObject.Find ("UICamera_iPhone")) {
			throw new Exception ("Found an UICamera enabled on start. Please disable both!");
		}

		_isMobileLayout = !IsTablet();
		#if UNITY_EDITOR

		if (TESTING_ONLY_SetMobileBranch) {
			_isMobileLayout = true;
		}

		#endif

		if (_isMobileLayout) {
			// remove iOS specific stuff for windows phone / android
			Destroy(uiCamPad);
			_uiCam = uiCamPhone;

			Destroy(radialPad);
			_radialmenu = radialPhone;

		} else {
			Destroy(uiCamPhone);
			_uiCam = uiCamPad;

			Destroy(radialPhone);
			_radialmenu = radialPad;
		}

		_uiCam.SetActive(true);
		_menuswitcher = _uiCam.GetComponent<Menuswitcher>();
		_menuswitcher.enabled = true;

		_radialmaster = _radialmenu.GetComponent<radialmaster>();
	}


	void CleanUpApp() {
		
	}

	public void AskForReview() {
		
	}

	public void CallDelayed(Action method, float delay) {
		StartCoroutine(Delayer(method, delay));
	}

	IEnumerator Delayer(Action method, float delay) {
		yield return new WaitForSeconds(delay);
		method();
	}

	public class AlertViewEventArgs : EventArgs {
		public bool IsActive{get; set;}
	}

	public event EventHandler AlertViewEvent;

    public void ShowAlertView(string headline, string text, Texture2D texture, Action<string> buttonAction)
    {
		if(alertViewGO) {
			HideAlertView();
		}

		alertViewTimescaleStore = Time.timeScale;

		AlertViewEventArgs args = new AlertViewEventArgs();
		args.IsActive = true;
		if(AlertViewEvent != null) {
			AlertViewEvent(this, args);
		}

		if(!_isMobileLayout) {
			// set the desktop alert view resource
			alertViewGO = Instantiate(Resources.Load("AlertView")) as GameObject;
		}else{
			// set the mobile alert view resource
			alertViewGO = Instantiate(Resources.Load("AlertViewMobile")) as GameObject;
		}

		// attach it to the UI camera
		alertViewGO.transform.parent = Shell.Instance.UiCam.transform;
		alertViewGO.transform.localPosition = new Vector3(0.0f, 0.0f, 1.0f);

		// add delegate to button
		AlertView alertView = alertViewGO.GetComponent("AlertView") as AlertView;

		// feed it with content
		alertView.SetContent(headline, text, "OK", texture, buttonAction);	
	}

	public void HideAlertView() {
		if(alertViewGO){ 
			Destroy(alertViewGO);
			alertViewGO = null;
			Resources.UnloadUnusedAssets();
		}

		AlertViewEventArgs args = new AlertViewEventArgs();
		args.IsActive = false;
		if(AlertViewEvent != null) {
			AlertViewEvent(this, args);
		}

	}

	// Singleton access pattern
	public static Shell Instance {
		get {
			return _instance;
		}
	}

	// Accessors
	public GameObject UiCam{
		get{
			return _uiCam;
		}
	}

	public Menuswitcher Menuswitcher{
		get{
			return _menuswitcher;
		}
	}

	public GameObject Radialmenu{
		get{
			return _radialmenu;
		}
	}

	public radialmaster Radialmaster{
		get{
			return _radialmaster;
		}
	}

	public bool IsMobileLayout {
		get {
			return _isMobileLayout;
		}
	}

	public GameModel Game {
		get {
			return _game;
		}
	}

}
