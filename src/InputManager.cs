/*
 * Turns InControl action presses into static C# events each frame, gated by game state. Awake
 * builds the InputSet, Start registers for game-status callbacks, and those callbacks flip
 * processKeys so gameplay actions fire only while a game is started or resumed. Update reads the
 * set and raises events, and Pause and Back are read even when processing is off. Number keys
 * either store or recall a multi-select slot depending on Shift, and touch UI reaches the same
 * slot events through the static MultiSelectTouch and the logPressed flag.
 */
using InControl;
using System;
using UnityEngine;

public class InputManager : Models.GameStatusListenerMonoBehaviour
{
	/// <summary>
	/// Read every frame by Update; Awake replaces it with a fresh set, so any value assigned in the
	/// inspector is overwritten.
	/// </summary>
	public InputSet KeyboardController;

	/// <summary>
	/// Starts false, so nothing but Pause and Back is handled until HandleGameStateStarted runs.
	/// </summary>
	private bool processKeys; //if set to false all input is ignored
	public bool ProcessKeys { get { return processKeys; } }

	/// <summary>
	/// Builds the action set before any Update can read it and subscribes to InControl's static
	/// OnSetup, which OnDestroy removes again.
	/// </summary>
	public void Awake()
	{
		KeyboardController = InputSet.CreateWithDefaultBindings();
		InControl.InputManager.OnSetup += OnSetup;

		Debug.Log("InputManager setup");
	}

	private void Start() {
		SetupGameStatusListener();
	}

	/// <summary>
	/// Init, Paused, Stopped and Reset all disable processing; only Started and Resumed enable it.
	/// </summary>
	public override void HandleGameStateInit() {
		processKeys = false;
	}
		
	public override void HandleGameStateStarted() {
		processKeys = true;
	}
		
	public override void HandleGameStatePaused() {
		processKeys = false;
	}
		
	public override void HandleGameStateResumed() {
		processKeys = true;
	}
		
	public override void HandleGameStateStopped() {
		processKeys = false;
	}
		
	public override void HandleGameStateReset() {
		processKeys = false;
	}

	public void OnDestroy()
	{
		// Always a good idea to explicitly un-attach static event handlers
		// if your instance is not guaranteed to live for the entire 
		// application lifetime.
		InControl.InputManager.OnSetup -= OnSetup;
		// Counterpart of SetupGameStatusListener in Start, so a destroyed manager receives no more
		// state callbacks.
		TearDownGameStatusListener();
	}

	private void Update()
	{
		if (processKeys) { 
			ProcessInputUpdate(KeyboardController); 
		}
		
		//we also want to process pause since touching the pause-button would trigger the buttons in the background otherwise
		if (KeyboardController.Pause.WasPressed && OnPause != null)
			OnPause(this, new EventArgs<bool>(true));

		// Back, like Pause, sits outside the processKeys check, so it reaches listeners before the
		// game starts, while paused and after a stop.
		if (KeyboardController.Back.WasPressed && OnBack != null)
			OnBack(this, new EventArgs<bool>(true));

	}

	private void OnSetup()
	{
	}

	private void SetupUIControls()
	{
	}

	/// <summary>
	/// Raises one event per action that fired this frame, so several events can go out in one
	/// frame, in the order below; each raise checks for subscribers first.
	/// </summary>
	private void ProcessInputUpdate(InputSet pisc)
	{
		// These single-press actions, zoom included, are suppressed while MultiSelectAll is held,
		// so a chord with that binding yields only OnMultiSelectAll; the two quick-turns below
		// have no such check.
		if (pisc.ZoomIn.WasPressed && !pisc.MultiSelectAll.IsPressed && OnZoomIn != null) OnZoomIn(this, new EventArgs<bool>(true));
		if (pisc.ZoomOut.WasPressed && !pisc.MultiSelectAll.IsPressed && OnZoomOut != null) OnZoomOut(this, new EventArgs<bool>(true));

		if (pisc.FastForward.WasPressed && !pisc.MultiSelectAll.IsPressed && OnFastForward != null) OnFastForward(this, new EventArgs<bool>(true));
		if (pisc.SuperWeapon0.WasPressed && !pisc.MultiSelectAll.IsPressed && OnSuperWeapon0 != null) OnSuperWeapon0(this, new EventArgs<bool>(true));
		if (pisc.SuperWeapon1.WasPressed && !pisc.MultiSelectAll.IsPressed && OnSuperWeapon1 != null) OnSuperWeapon1(this, new EventArgs<bool>(true));
		if (pisc.FirstStrike.WasPressed && !pisc.MultiSelectAll.IsPressed && OnFirstStrike != null) OnFirstStrike(this, new EventArgs<bool>(true));
		if (pisc.Scan.WasPressed && !pisc.MultiSelectAll.IsPressed && OnScan != null) OnScan(this, new EventArgs<bool>(true));
		if (pisc.Diplomacy.WasPressed && !pisc.MultiSelectAll.IsPressed && OnDiplomacy != null) OnDiplomacy(this, new EventArgs<bool>(true));
		if (pisc.BuildCruise.WasPressed && !pisc.MultiSelectAll.IsPressed && OnBuildCruise != null) OnBuildCruise(this, new EventArgs<bool>(true));
		if (pisc.BuildIRBM.WasPressed && !pisc.MultiSelectAll.IsPressed && OnBuildIRBM != null) OnBuildIRBM(this, new EventArgs<bool>(true));
		if (pisc.BuildICBM.WasPressed && !pisc.MultiSelectAll.IsPressed && OnBuildICBM != null) OnBuildICBM(this, new EventArgs<bool>(true));
		if (pisc.Debuild.WasPressed && !pisc.MultiSelectAll.IsPressed && OnDebuild != null) OnDebuild(this, new EventArgs<bool>(true));
		if (pisc.Research.WasPressed && !pisc.MultiSelectAll.IsPressed && OnResearch != null) OnResearch(this, new EventArgs<bool>(true));
		if (pisc.Expand.WasPressed && !pisc.MultiSelectAll.IsPressed && OnExpand != null) OnExpand(this, new EventArgs<bool>(true));
		if (pisc.Attack.WasPressed && !pisc.MultiSelectAll.IsPressed && OnAttack != null) OnAttack(this, new EventArgs<bool>(true));
		if (pisc.QuickDefend.WasPressed && !pisc.MultiSelectAll.IsPressed && OnQuickDefend != null) OnQuickDefend(this, new EventArgs<bool>(true));
		if (pisc.QuickGlobeTurnLeft.WasPressed && OnQuickGlobeTurnLeft != null) OnQuickGlobeTurnLeft(this, new EventArgs<bool>(true));
		if (pisc.QuickGlobeTurnRight.WasPressed && OnQuickGlobeTurnRight != null) OnQuickGlobeTurnRight(this, new EventArgs<bool>(true));

		// Location events fire every frame the binding is held plus once on the release frame, so
		// listeners see a continuous stream that ends with the release; the argument is the
		// action's Value at that moment, not a fixed true.
		if ((pisc.Location0.IsPressed || pisc.Location0.WasReleased) && OnLocation0 != null) OnLocation0(this, new EventArgs<float>(pisc.Location0.Value));
		if ((pisc.Location1.IsPressed || pisc.Location1.WasReleased) && OnLocation1 != null) OnLocation1(this, new EventArgs<float>(pisc.Location1.Value));
		if ((pisc.Location2.IsPressed || pisc.Location2.WasReleased) && OnLocation2 != null) OnLocation2(this, new EventArgs<float>(pisc.Location2.Value));
		if ((pisc.Location3.IsPressed || pisc.Location3.WasReleased) && OnLocation3 != null) OnLocation3(this, new EventArgs<float>(pisc.Location3.Value));
		if ((pisc.Location4.IsPressed || pisc.Location4.WasReleased) && OnLocation4 != null) OnLocation4(this, new EventArgs<float>(pisc.Location4.Value));
		if ((pisc.Location5.IsPressed || pisc.Location5.WasReleased) && OnLocation5 != null) OnLocation5(this, new EventArgs<float>(pisc.Location5.Value));
		if ((pisc.Location6.IsPressed || pisc.Location6.WasReleased) && OnLocation6 != null) OnLocation6(this, new EventArgs<float>(pisc.Location6.Value));
		if ((pisc.Location7.IsPressed || pisc.Location7.WasReleased) && OnLocation7 != null) OnLocation7(this, new EventArgs<float>(pisc.Location7.Value));
		if ((pisc.Location8.IsPressed || pisc.Location8.WasReleased) && OnLocation8 != null) OnLocation8(this, new EventArgs<float>(pisc.Location8.Value));
		if ((pisc.Location9.IsPressed || pisc.Location9.WasReleased) && OnLocation9 != null) OnLocation9(this, new EventArgs<float>(pisc.Location9.Value));

		//multiselect
		if (pisc.MultiSelect0.WasPressed) MultiSelect(0);
		// The slot passed equals the digit in the field name; InputSet labels MultiSelect0 as
		// Shortcut #1, so the first number key maps to slot 0.
		if (pisc.MultiSelect1.WasPressed) MultiSelect(1);
		if (pisc.MultiSelect2.WasPressed) MultiSelect(2);
		if (pisc.MultiSelect3.WasPressed) MultiSelect(3);
		if (pisc.MultiSelect4.WasPressed) MultiSelect(4);
		if (pisc.MultiSelect5.WasPressed) MultiSelect(5);
		if (pisc.MultiSelect6.WasPressed) MultiSelect(6);
		if (pisc.MultiSelect7.WasPressed) MultiSelect(7);
		if (pisc.MultiSelect8.WasPressed) MultiSelect(8);
		if (pisc.MultiSelect9.WasPressed) MultiSelect(9);

		// Reported only on its press frame; holding it keeps blocking the actions gated above.
		if (pisc.MultiSelectAll.WasPressed && OnMultiSelectAll != null) OnMultiSelectAll(this, new EventArgs<bool>(true));
	}

	/// <summary>
	/// One-shot flag for touch input: when true, the next MultiSelectTouch stores instead of
	/// recalling and clears it. Keyboard MultiSelect ignores it.
	/// </summary>
	public static bool logPressed = false;	// this is for checking base pressed/released
	/// <summary>
	/// Calls InControl's Reset on the keyboard set, restoring each action's default bindings; no
	/// events are raised.
	/// </summary>
	public void ResetAllBindings()
	{
		KeyboardController.Reset();
	}

	/// <summary>
	/// Either Shift key turns a slot key into a store: Shift with slot 3 raises
	/// OnSetMultiSelect(3), slot 3 alone raises OnGetMultiSelect(3). Shift is read from Unity's
	/// Input directly, so rebinding the set cannot change it.
	/// </summary>
	private void MultiSelect(int slot)
	{
		if (Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift))
		{
			if (OnSetMultiSelect != null) OnSetMultiSelect(this, new EventArgs<int>(slot));
		}
		else
		{
			if (OnGetMultiSelect != null) OnGetMultiSelect(this, new EventArgs<int>(slot));
		}
	}

	//these are the inputs which are not from Inputset but directly
	public static void MultiSelectTouch(int slot)
	{
		// Touch counterpart of MultiSelect with logPressed in place of Shift; being static it
		// sends a null sender, and clearing the flag after a store makes the following touch
		// recall again.
		if (logPressed)
		{
			if (OnSetMultiSelect != null)
				OnSetMultiSelect(null, new EventArgs<int>(slot));

			logPressed = false;
		}
		else
		{
			if (OnGetMultiSelect != null)
				OnGetMultiSelect(null, new EventArgs<int>(slot));
		}
	}

	//Events
	public static event EventHandler<EventArgs<bool>> OnPause;
	/// <summary>
	/// Every bool event is raised with true, so only the occurrence carries meaning.
	/// </summary>
	public static event EventHandler<EventArgs<bool>> OnFastForward;
	public static event EventHandler<EventArgs<bool>> OnSuperWeapon0;
	public static event EventHandler<EventArgs<bool>> OnSuperWeapon1;
	public static event EventHandler<EventArgs<bool>> OnFirstStrike;
	public static event EventHandler<EventArgs<bool>> OnScan;
	public static event EventHandler<EventArgs<bool>> OnDiplomacy;
	public static event EventHandler<EventArgs<bool>> OnBuildCruise;
	public static event EventHandler<EventArgs<bool>> OnBuildIRBM;
	public static event EventHandler<EventArgs<bool>> OnBuildICBM;
	public static event EventHandler<EventArgs<bool>> OnDebuild;
	public static event EventHandler<EventArgs<bool>> OnResearch;
	public static event EventHandler<EventArgs<bool>> OnExpand;
	public static event EventHandler<EventArgs<bool>> OnAttack;
	public static event EventHandler<EventArgs<bool>> OnQuickDefend;
	public static event EventHandler<EventArgs<bool>> OnQuickGlobeTurnLeft;
	public static event EventHandler<EventArgs<bool>> OnQuickGlobeTurnRight;

	/// <summary>
	/// Names follow the InputSet field, not the display number: OnLocation0 belongs to the action
	/// shown as Location Shortcut #1.
	/// </summary>
	public static event EventHandler<EventArgs<float>> OnLocation1;
	public static event EventHandler<EventArgs<float>> OnLocation2;
	public static event EventHandler<EventArgs<float>> OnLocation3;
	public static event EventHandler<EventArgs<float>> OnLocation4;
	public static event EventHandler<EventArgs<float>> OnLocation5;
	public static event EventHandler<EventArgs<float>> OnLocation6;
	public static event EventHandler<EventArgs<float>> OnLocation7;
	public static event EventHandler<EventArgs<float>> OnLocation8;
	public static event EventHandler<EventArgs<float>> OnLocation9;
	public static event EventHandler<EventArgs<float>> OnLocation0;

	/// <summary>
	/// Both carry the slot index 0 to 9; Set is raised with Shift or logPressed, Get otherwise.
	/// </summary>
	public static event EventHandler<EventArgs<int>> OnSetMultiSelect;
	public static event EventHandler<EventArgs<int>> OnGetMultiSelect;
	public static event EventHandler<EventArgs<bool>> OnMultiSelectAll;
	public static event EventHandler<EventArgs<bool>> OnBack;
	public static event EventHandler<EventArgs<bool>> OnZoomIn;
	public static event EventHandler<EventArgs<bool>> OnZoomOut;

	public static event EventHandler<EventArgs<PlayerAction>> OnLocationPressing;

}
