/*
 * Gives every HUD button a shared base. Awake looks up the child sprites, the status text and the
 * progress bar. When the bar's finished event fires, inProgress is cleared and the subclass
 * redraws through UpdateButtonState. InitAndStart calls the overridable Reset before adding the
 * click handler, and Reset removes that handler, so it is attached once however often the pair
 * runs.
 */
using UnityEngine;

public interface IHUDButton : GameStatusListener
{
	bool InProgress { get; }
	bool isButtonEnabled { get; }
	void LockButton();
	void UnlockButton();
	void EnableButton();
	void DisableButton();
	void ShowProgressBar(float time, float startWith = 0F);
	void KillProgressBar();
}

public abstract class HUDButton : MonoBehaviour, IHUDButton {
	protected tk2dSprite button;
	protected tk2dSprite lockIcon;
	protected tk2dTextMesh statusText;
	protected ProgressbarMenu progressBar;
	[HideInInspector]
	public int originalSpriteID;

	protected bool buttonEnabled;
	protected bool locked;
	protected bool selected;
	protected bool inProgress;
	private PlayerView player;
	
	public bool InProgress{
		get { return inProgress; }
	}
	public PlayerView Player {
		get { return player; }
	}
	public bool isButtonEnabled
	{	get { return buttonEnabled; }	}
	
	public bool isButtonLocked
	{	get { return locked; }	}
	
	public bool isButtonSelected
	{	get { return selected; }	}
	
	protected abstract void UpdateButtonState();

	public virtual void Awake()
	{
		// Each button needs children named Button, Lock and Status; without one of them, Find
		// returns null and the GetComponent call throws.
		button = transform.Find("Button").GetComponent<tk2dSprite>();
		lockIcon = transform.Find("Lock").GetComponent<tk2dSprite>();
		statusText = transform.Find("Status").GetComponent<tk2dTextMesh>();
		progressBar = GetComponentInChildren<ProgressbarMenu>();
		player = FindObjectOfType<PlayerView>();

		progressBar.ProgressbarMenuFinishedEvent += OnProgressFinished;
	}

	void OnDestroy() {
		progressBar.ProgressbarMenuFinishedEvent -= OnProgressFinished;
	}

	public virtual void OnProgressFinished(System.Object sender, ProgressbarMenu.ProgressbarMenuFinishedArgs args)
	{
		inProgress = false;
		UpdateButtonState();
	}
	
	public virtual void InitAndStart()
	{
		Reset();
		gameObject.GetComponent<tk2dUIItem>().OnClick += OnClick;
	}
	
	public virtual void Reset()
	{
		progressBar.Reset();
		UpdateButtonState();
		gameObject.GetComponent<tk2dUIItem>().OnClick -= OnClick;

	}
	
	protected virtual void OnClick()
	{	
		// reset
		if (selected && !buttonEnabled)
		{
			// DisableButton leaves selected as it is, so a button that is still selected but
			// disabled aborts its pending command on the next click.
			AbortAction();
			return;			
		}
	}
	
	
	public virtual void AbortAction()
	{
		selected = false;
		Player.AbortCommand();
		Player.selectedTargetCount = 0;
		EnableButton();
	}
	
	
	public void ShowProgressBar(float time, float startWith = 0F)
	{
		// The bar's finished event later clears inProgress and runs UpdateButtonState.
		inProgress = true;
		DisableButton();
		progressBar.DoCountown(time, startWith);
	}

	public void KillProgressBar() {
		progressBar.Reset();
	}
	
	public virtual void EnableButton()
	{
		// Enabled shows full opacity and clears selected; disabled drops alpha to 0.25 and keeps
		// selected unchanged.
		button.color = new Color(1f,1f,1f,1f);
		buttonEnabled = true;
		selected = false;
	}
	
	public virtual void DisableButton()
	{
		button.color = new Color(1f,1f,1f,0.25f);
		buttonEnabled = false;
	}
	
	public virtual void DisableButtonCapitalDown() {}
	
	public void LockButton()
	{
		lockIcon.GetComponent<Renderer>().enabled = true;
		locked = true;
	}
	
	public void UnlockButton()
	{
		lockIcon.GetComponent<Renderer>().enabled = false;
		locked = false;
	}

	public virtual void AfterLoad() {}
}
