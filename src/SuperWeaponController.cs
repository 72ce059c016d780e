/*
 * Drives one of the two superweapon HUD buttons, tied to its slot by _slot. Its look comes from
 * the tech tree's SuperWeaponUpdateEvent for that slot. The private UpdateSuperButtonState turns
 * each update into a sprite, an enabled and lock state, and a status label; the base
 * UpdateButtonState stays empty. Clicks and the slot's key go to the alliance's
 * SuperWeaponManager, which starts a build or selects the weapon for targeting. Save and Load
 * carry the label, the override flag and the progress, and AfterLoad rebuilds the state from the
 * tech tree.
 */
using UnityEngine;
using AI;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Localization;
using System;

public class SuperWeaponController : HUDButton, ISaveLoad {
	
	public enum SWSlots {
		NOT_ASSIGNED = -1,
		SLOT_0 = 0,
		SLOT_1 = 1
	}
	
	private static SuperWeaponController _instance;	
	
	private bool inUse;

	public SWSlots _slot = SWSlots.NOT_ASSIGNED;
	public int SlotInt{
		get
		{
			// Slot-based calls throw while _slot is NOT_ASSIGNED, so each button in the scene
			// needs a slot set.
			if(_slot == SWSlots.NOT_ASSIGNED)
				throw new Exception("you have to assign a slot to the HUD SW button");

			return (int) _slot;
		}
	}


	private bool _stopOverride;

	private float progress = 0f;
	
	public override void Awake()
	{
		
		if(_instance == null)
		{
			_instance = this;
		}
		
		base.Awake();
	}
	
	public SuperWeaponController Instance{
		get
		{
			return _instance;
		}
	}
	public override void InitAndStart ()
	{
		base.InitAndStart ();
		UpdateSuperButtonState(SuperWeaponTypes.NONE, TechTreeSuperWeapon.WeaponStates.Idle);
		Shell.Instance.Game.GetPlayerAlliance().GetTechTree().SuperWeaponUpdateEvent += OnSuperWeaponUpdate;
	}
	
	void OnEnable()
	{
		// An unassigned slot listens to neither key. OnDisable removes the handler from both,
		// which is harmless for the one that was never added.
		if(_slot == SWSlots.SLOT_0)
			InputManager.OnSuperWeapon0 += HandleSlotKey;
		if(_slot == SWSlots.SLOT_1)
			InputManager.OnSuperWeapon1 += HandleSlotKey;
	}

	void OnDisable()
	{
		InputManager.OnSuperWeapon0 -= HandleSlotKey;
		InputManager.OnSuperWeapon1 -= HandleSlotKey;
	}

	private void HandleSlotKey(object sender, EventArgs<bool> e)
	{
		OnClick();
	}

	public void OnDestroy()
	{
		try{
			Shell.Instance.Game.GetPlayerAlliance().GetTechTree().SuperWeaponUpdateEvent -= OnSuperWeaponUpdate;
		}catch(System.Exception ex) {
					
		}
	}
	
	public override void Reset()
	{
		base.Reset ();
		UpdateSuperButtonState(SuperWeaponTypes.NONE, TechTreeSuperWeapon.WeaponStates.Idle);
		_stopOverride = false;
	}
	
	
	protected override void OnClick ()
	{
		// double click - abort action - select new target
		if (selected && !buttonEnabled && !inUse)
		{
			// selected becomes true only when the manager returns true, which happens when a human
			// player's CanUse weapon is picked and its button disabled. The next click then aborts
			// targeting and re-enables the button. While the weapon is inUse, this branch is
			// skipped.
			AbortAction();
			return;
		}
		
		// activate command
		if (isButtonEnabled && !InProgress)
		{
			selected = Shell.Instance.Game.GetPlayerAlliance().SuperWeaponManager.OnSuperWeaponControllerClicked(SlotInt);
		}
	}

	private void OnSuperWeaponUpdate(object sender, SuperWeaponUpdateArgs e)
	{
		if(e.WeaponSlot == SlotInt) {
			UpdateSuperButtonState(e.WeaponType, e.WeaponState);
		}
	}

	public void SetButtonStatusLabel(string text){
		statusText.text = text;
		statusText.CheckOverset();
		statusText.Commit();
	}
	
	/// <summary>
	/// Empty because the look comes only from UpdateSuperButtonState, so the inherited finish
	/// handler just clears inProgress.
	/// </summary>
	protected override void UpdateButtonState ()
	{
	}
	
	public void UpdateSuperButtonState(System.Object sender, ProgressbarMenu.ProgressbarMenuFinishedArgs args)
	{
		TechTree techTree = Shell.Instance.Game.GetPlayerAlliance().GetTechTree();
		SuperWeaponTypes type = Shell.Instance.Game.GetPlayerAlliance().SuperWeaponManager.GetAssignedTypeForSlot(SlotInt);

		TechTreeSuperWeapon.WeaponStates maxState = TechTreeSuperWeapon.WeaponStates.Idle;
		// Applies the highest state found for the slot's assigned type, calling the private
		// overload each time a higher one turns up. A match that is still Idle changes nothing,
		// because only states above Idle count.
		foreach(KeyValuePair<SuperWeaponTypes,TechTreeSuperWeapon> item in techTree.SuperWeapons) {
			if(techTree.SuperWeapons[item.Key].WeaponState > maxState && techTree.SuperWeapons[item.Key].WeaponType == type) {
				maxState = techTree.SuperWeapons[item.Key].WeaponState;
				UpdateSuperButtonState(type, maxState);
			}
			
		}
	}
	
	public override void DisableButtonCapitalDown()
	{
		SuperWeaponTypes type = Shell.Instance.Game.GetPlayerAlliance().SuperWeaponManager.GetAssignedTypeForSlot(SlotInt);
		UpdateSuperButtonState(type, TechTreeSuperWeapon.WeaponStates.CapitalDown);
	}
	
	
	private void UpdateSuperButtonState(SuperWeaponTypes weaponType, TechTreeSuperWeapon.WeaponStates weaponState)
	{
		switch(weaponState)
		{	
		case TechTreeSuperWeapon.WeaponStates.CapitalDown:
			inUse = false;
			// Sprite names join the weapon type's enum name and a state name; CapitalDown reuses
			// the CanBuild sprite, for example SATELLITE_CanBuild.
			button.spriteId = button.GetSpriteIdByName(weaponType.ToString() + "_CanBuild");
			DisableButton();
			LockButton();
			SetButtonStatusLabel(LocalizationManager.getLocalizedString ("14_SW_blocked", "---"));
			break;
		case TechTreeSuperWeapon.WeaponStates.Idle:
			inUse = false;
			button.spriteId = button.GetSpriteIdByName("Superweapon_Idle");
			DisableButton();
			LockButton();
			SetButtonStatusLabel(LocalizationManager.getLocalizedString ("14_locked", "---"));
			break;		
		case TechTreeSuperWeapon.WeaponStates.InUse:
			// InUse only blocks the double-click abort in OnClick and leaves the sprite, lock and
			// label unchanged.
			inUse = true;
			break;
		case TechTreeSuperWeapon.WeaponStates.CanResearch:
			// With StopOverride set, a CanResearch update leaves the current label and lock state
			// in place.
			if(!_stopOverride)
			{	
				inUse = false;
				button.spriteId = button.GetSpriteIdByName("Superweapon_Idle");
				DisableButton();
				LockButton();
				SetButtonStatusLabel(LocalizationManager.getLocalizedString ("14_SW_unresearched", "---"));
			}
			break;
		case TechTreeSuperWeapon.WeaponStates.CanBuild:
			inUse = false;
			button.spriteId = button.GetSpriteIdByName(weaponType.ToString() + "_" + weaponState.ToString());

			EnableButton();
			UnlockButton();
			SetButtonStatusLabel(LocalizationManager.getLocalizedString ("14_SW_ReadyBuild", "---"));
			break;
		case TechTreeSuperWeapon.WeaponStates.CanUse:
			inUse = false;
			button.spriteId = button.GetSpriteIdByName(weaponType.ToString() + "_" + weaponState.ToString());
			
			EnableButton();
			UnlockButton();
			SetButtonStatusLabel(LocalizationManager.getLocalizedString ("14_ready", "---"));
			break;
		default:
			button.spriteId = button.GetSpriteIdByName("Superweapon_Idle");
			DisableButton();
			LockButton();
			SetButtonStatusLabel(LocalizationManager.getLocalizedString ("14_locked", "---"));
			break;
		}
	}
	
	public override void EnableButton()
	{
		// When CanLaunchSuperweapon is false, the button keeps whatever enabled state it already
		// had.
		if(!FindObjectOfType<PlayerView>().GetPlayerAlliance().CanLaunchSuperweapon)
			return;
		base.EnableButton();
	}
	
	public bool StopOverride {
		set {
			_stopOverride = value;
		}
	}

	public void Save (SerializationInfo info)
	{
		info.AddValue ("_stopOverride", _stopOverride);
		info.AddValue ("statusText.text", statusText.text);
		info.AddValue ("_slot_int", (int) _slot);
		progressBar.Save (info);
	}
	
	public object Load (SerializationInfo info)
	{
		SuperWeaponController[] buttons = FindObjectsOfType<SuperWeaponController>();
		foreach(SuperWeaponController controller in buttons)
		{
			// Only the scene controller whose slot matches the saved one is restored. It runs
			// through Awake again to refetch its components before its fields are written. A
			// controller without a slot makes SlotInt throw here.
			if(info.GetInt16("_slot_int") == controller.SlotInt)
			{
				controller.Awake();
				controller._stopOverride = info.GetBoolean ("_stopOverride");
				controller.SetButtonStatusLabel(info.GetString("statusText.text"));
				controller._slot = (SWSlots) info.GetInt16("_slot_int");
				controller.progress = (float) info.GetDouble ("progress");
			}
		}
		
		return null; //weil interface
	}

	public override void AfterLoad() {
		Models.AllianceModel alliance = Shell.Instance.Game.GetPlayerAlliance();
		TechTree techTree = alliance.GetTechTree();
		SuperWeaponTypes type = alliance.SuperWeaponManager.GetAssignedTypeForSlot(SlotInt);
		TechTreeSuperWeapon.WeaponStates maxState = TechTreeSuperWeapon.WeaponStates.Idle;
		foreach(KeyValuePair<SuperWeaponTypes,TechTreeSuperWeapon> item in techTree.SuperWeapons) {
			// Unlike the event handler, this picks the highest state among weapons whose
			// WeaponSlot is this slot.
			if(techTree.SuperWeapons[item.Key].WeaponSlot == SlotInt && techTree.SuperWeapons[item.Key].WeaponState > maxState) {
				maxState = techTree.SuperWeapons[item.Key].WeaponState;
			}
		}

		if(progress > 0) {
			UnlockButton();
			// A research bar is restarted directly with the research time and the saved progress.
			// Any other state replays the click with duringLoad set; for example, progress 12.5 in
			// CanBuild restarts the build from 12.5. The button is then redrawn through
			// UpdateSuperButtonState when that bar finishes.
			if(maxState == TechTreeSuperWeapon.WeaponStates.CanResearch) {
				progressBar.DoCountown(alliance.SuperWeaponManager.GetProgressTime(SlotInt), progress);
				alliance.SuperWeaponManager.View.StartProgressDelayForSlot(SlotInt, progress);
			} else {
				alliance.SuperWeaponManager.OnSuperWeaponControllerClicked(SlotInt, progress, true);
				progressBar.ProgressbarMenuFinishedEvent += UpdateSuperButtonState;
			}
		} else {
			UpdateSuperButtonState (type, maxState);
		}
	}
}
