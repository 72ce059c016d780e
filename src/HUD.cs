/*
 * Collects every HUDButton under the HUD root once in Awake and passes game-state events on to
 * them. InitAndStart and Reset are a pair tied to inited: one starts each button and subscribes to
 * the game's NationChanged, the other resets each button and unsubscribes.
 */
using UnityEngine;

public class HUD : Models.GameStatusListenerMonoBehaviour {
	
	private HUDButton[] buttons;

	private static HUD _instance = null;
	
	public static HUD Instance
	{
		get{ return _instance; }
	}

	private bool inited;
	public bool alignleft;
	public Camera GUICam;

	private void Awake ()
	{
		if(_instance == null)
		{
			_instance = this;
		}
		
		this.buttons = GetComponentsInChildren<HUDButton>();

		if (alignleft && GUICam != null) {
			// Maps screen x 0 at half screen height and depth 1 into GUICam's world space. The HUD
			// is then placed 100 world units right of that point, or 100.15 when isIPhoneX is
			// true, and keeps its own z.
			Vector3 GUILeftMiddle = GUICam.ScreenToWorldPoint(new Vector3(0, Screen.height / 2f, 1));
			Vector3 positionForNormalOffset = new Vector3(GUILeftMiddle.x + 100, GUILeftMiddle.y, this.transform.position.z);
			Vector3 positionForNotchOffset = positionForNormalOffset + new Vector3(0.15f, 0f, 0f);

			if(isIPhoneX()){
				this.transform.position = positionForNotchOffset;
			}else{
				this.transform.position = positionForNormalOffset;
			}

		}
	}
	
	// Use this for initialization
	void Start () {
		SetupGameStatusListener();
	}

	void OnDestroy () {
		TearDownGameStatusListener();
	}
	
	public override void HandleGameStateReset ()
	{
		Reset();
	}
	
	public override void HandleGameStateLoaded ()
	{
		inited = false; //attention: hack!
		foreach (var button in buttons)
		{
			button.AfterLoad();
		}
		// Left true, so a later InitAndStart returns at once and does not subscribe to
		// NationChanged.
		inited = true;
	}
	
	public void InitAndStart()
	{
		// The guard keeps repeated calls from subscribing HandleNationChanged twice.
		if(inited)
			return;
		
		foreach (var button in buttons)
		{
			button.InitAndStart();
		}
		Shell.Instance.Game.NationChanged += HandleNationChanged;
		inited = true;
	}
	
	public void Reset()
	{
		foreach (var button in buttons)
		{
			button.Reset();
		}
		Shell.Instance.Game.NationChanged -= HandleNationChanged;
		inited = false;
	}

	/// <summary>
	/// The human alliance's capital destroyed: every button shows it.
	/// </summary>
	private void HandleNationChanged(Models.NationModel nation)
	{
		if (nation.IsDestroyed && nation == Shell.Instance.Game.GetPlayerAlliance().Capital)
		{
			foreach (var button in buttons)
			{
				button.DisableButtonCapitalDown();
			}
		}
	}

	bool isIPhoneX(){
		if(SystemInfo.deviceModel.Contains("iPhone10,3") || SystemInfo.deviceModel.Contains("iPhone10,6")){
			return true;
		}
		return false;
	}
}
