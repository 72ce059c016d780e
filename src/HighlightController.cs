/*
 * Drives the map-highlight HUD button, which unlocks once the human player's RECON tech level
 * reaches 2. A click or the scan key raises the static HighlightEvent and starts a 60-second
 * cooldown bar. The event shows HighlighterParent in BurnMaterial. When the bar finishes, the
 * parent is hidden and the button is redrawn. Availability and the bar are saved, and AfterLoad
 * restarts a cooldown that was running.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;
using AI;
using Localization;

public class HighlightController : HUDButton, ISaveLoad {
	public static HighlightController Instance;
	
	private bool IsAvailable;
	public float cooldownProgress;
	private global::Controllers.HumanPlayerController playerController;
	
	public GameObject HighlighterParent;
	public Material BurnMaterial;

	/// <summary>
	/// Static, so every enabled HighlightController reacts when any one of them raises it.
	/// </summary>
	public static event EventHandler HighlightEvent;
	public override void Awake()
	{		
		if(Instance == null)
		{
			Instance = this;
		}

		base.Awake();
		playerController = GameObject.Find ("Player1Control").GetComponent<global::Controllers.HumanPlayerController> ();
	}

	void OnEnable()
	{
		InputManager.OnScan += HandleScanKey;
		HighlightEvent += HandleHighlightEvent;
	}

	void OnDisable()
	{
		InputManager.OnScan -= HandleScanKey;
		HighlightEvent -= HandleHighlightEvent;
	}

	private void HandleScanKey(object sender, EventArgs<bool> e)
	{
		OnClick();
	}

	/// <summary>
	/// The map highlight: HighlighterParent shown, its renderers in the burn material, until the
	/// cooldown ends.
	/// </summary>
	private void HandleHighlightEvent(object sender, EventArgs e)
	{
		// The true argument also reaches renderers under inactive children, so they carry the burn
		// material once the parent is activated.
		foreach (Renderer r in HighlighterParent.GetComponentsInChildren<Renderer>(true))
			r.material = BurnMaterial;
		HighlighterParent.SetActive(true);
	}

	public override void OnProgressFinished(System.Object sender, ProgressbarMenu.ProgressbarMenuFinishedArgs args)
	{
		HighlighterParent.SetActive(false);
		base.OnProgressFinished(sender, args);
	}

	public void OnDestroy()
	{
		// Any exception from the lookup chain is swallowed, so destruction goes on.
		try{
			playerController.GetHumanPlayer().Alliance.GetTechTree().TechTreeUpdateEvent -= HandleTechTreeUpdateEvent;
		}catch(System.Exception ex) {
					
		}
	}

	public override void InitAndStart ()
	{
		base.InitAndStart ();
		// Removing before adding leaves one subscription however often InitAndStart runs.
		// base.InitAndStart has already run Reset, which cleared IsAvailable. Example: RECON level
		// 1 keeps the button locked, and level 2 makes it ready.
		playerController.GetHumanPlayer().Alliance.GetTechTree().TechTreeUpdateEvent -= HandleTechTreeUpdateEvent;
		playerController.GetHumanPlayer().Alliance.GetTechTree().TechTreeUpdateEvent += HandleTechTreeUpdateEvent;
		IsAvailable = playerController.GetHumanPlayer().Alliance.GetTechTree().GetLevel(TechTree.Branches.RECON) >= 2;
		UpdateButtonState();

	}
	
	public override void Reset()
	{
		IsAvailable = false;
		base.Reset ();
	}
	
	
	public void Click()
	{
		OnClick();	
	}
	
	
	protected override void OnClick ()
	{
		if(!isButtonEnabled)
			return;

		buttonEnabled = false;
		base.OnClick();
		DoHighlighting ();
	}

	protected void DoHighlighting (float startWith = 0f)
	{
		cooldownProgress = startWith;
		if (HighlightEvent != null)
			HighlightEvent(this,new EventArgs());

		statusText.text = LocalizationManager.getLocalizedString ("14_cooldown", "---");
		statusText.CheckOverset();
		statusText.Commit();
		ShowProgressBar(60F,startWith);
	}
	
	
	private void HandleTechTreeUpdateEvent (object sender, TechTreeUpdateArgs e)
	{
		if(e.Type == TechTreeUpdateArgs.UpdateTypes.HUDHighlightAvailable) {
			IsAvailable = true;
		}

		// Redraws only while the progress bar's front is hidden, so an unlock during a cooldown
		// does not enable the button early; OnProgressFinished redraws it later.
		if(!progressBar.front.GetComponent<Renderer>().enabled)
			UpdateButtonState();
	}
	
	protected override void UpdateButtonState ()
	{
		if(IsAvailable)
		{	
			statusText.text = LocalizationManager.getLocalizedString ("14_ready", "---");
			statusText.CheckOverset();
			statusText.Commit();
			UnlockButton();
			EnableButton();
		}
		else
		{
			LockButton();
			DisableButton();
			statusText.text = LocalizationManager.getLocalizedString ("14_locked", "---");
			statusText.CheckOverset();
			statusText.Commit();
		}
	}
	
	public void Save (SerializationInfo info)
	{
		info.AddValue ("Highlighter.IsAvailable", IsAvailable);
		progressBar.Save (info);
	}
	
	public object Load (SerializationInfo info)
	{
		GameObject highlightGO = GameObject.Find ("Do_NewHighlight_");
		// Restores into the scene object named Do_NewHighlight_ rather than into this instance.
		// InitAndStart first recomputes IsAvailable from the tech tree, and then the saved value
		// overwrites it.
		HighlightController controller = (HighlightController) highlightGO.GetComponent(typeof(HighlightController));
		controller.InitAndStart ();
		controller.IsAvailable = info.GetBoolean ("Highlighter.IsAvailable");
		
		controller.cooldownProgress = (float) info.GetDouble ("progress");
		return null;
	}

	public override void AfterLoad ()
	{
		UpdateButtonState();
		if(cooldownProgress > 0F) {
			// Restarts the cooldown as a 15-second bar from the saved progress.
			ShowProgressBar(15F, cooldownProgress);
		}
	}
}
