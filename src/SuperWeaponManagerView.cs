/*
 * Connects a super-weapon model to the two HUD super-weapon buttons and runs per-slot progress
 * timers. OnEnable attaches itself to the model and fills both slot arrays from HUD children by
 * SlotInt; the model then drives the buttons through the slot methods here, and each timer
 * coroutine reports back through OnProgressDone. A shared coroutineexit flag, raised briefly when
 * the game stops, aborts every running timer without reporting.
 */
using UnityEngine;
using System.Collections;
using System;

public class SuperWeaponManagerView : Models.GameStatusListenerMonoBehaviour, ISuperWeaponManagerView, IObserver {
	private SuperWeaponManagerModel model;
	private SuperWeaponController[] superWeaponControllers;
	private IHUDButton[] hudButtons;
	/// <summary>
	/// Shared by every running ProgressDelay; while true, timers stop at their next frame without
	/// calling OnProgressDone.
	/// </summary>
	private bool coroutineexit;
	/// <summary>
	/// Elapsed time per slot, indexed 0 and 1; RushProgressForSlot writes it from outside the
	/// coroutine.
	/// </summary>
	private float[] progress = new float[2];

	private void OnEnable() {
		if (model == null) {
			model = new SuperWeaponManagerModel();
		}
		model.SetView(this);
		superWeaponControllers = new SuperWeaponController[2];
		hudButtons = new IHUDButton[2];
		// SlotInt indexes arrays of length 2, so it must be 0 or 1; a slot with no controller
		// stays null.
		foreach (var each in GameObject.Find("HUD").GetComponentsInChildren<SuperWeaponController>()) {
			superWeaponControllers[each.SlotInt] = each;
			hudButtons[each.SlotInt] = each;
		}
	}

	private void OnDisable() {
		model.SetView(null);
	}

	private void Start() {
		SetupGameStatusListener();
	}
		
	public SuperWeaponManagerModel GetModel() {
		return model;
	}

	public void StartCoroutineKiller() {
		StartCoroutine(CoroutineKiller());
	}

	/// <summary>
	/// Sets elapsed time 0.01 s short of the total, so the running timer finishes on its next frame
	/// and reports done as usual.
	/// </summary>
	public void RushProgressForSlot(int slot) {
		progress[slot] = model.GetProgressTime(slot) - 0.01f;
		hudButtons[slot].KillProgressBar();
	}

	public void StartProgressDelayForSlot(int slot, float startWith = 0) {
		// A resumed timer (startWith above 0) clears the abort flag so a recent stop does not kill
		// it straight away.
		if (startWith > 0) {
			coroutineexit = false;
		}
		StartCoroutine(ProgressDelay(slot, startWith));
	}

	public void LockHudButton(int slot) {
		// Buttons are only touched when the model is human-controlled.
		if (model.IsHuman && hudButtons[slot] != null) {
			hudButtons[slot].LockButton();
		}
	}

	public void DisableHudButton(int slot) {
		if (model.IsHuman && hudButtons[slot] != null) {
			hudButtons[slot].DisableButton();
		}
	}
		
	public void UnlockHudButton(int slot) {
		if (model.IsHuman && hudButtons[slot] != null) {
			hudButtons[slot].UnlockButton();
		}
	}

	public void ShowHudProgressbar(int slot, float totalTime, float startWith = 0) {
		if (model.IsHuman && hudButtons[slot] != null) {
			hudButtons[slot].ShowProgressBar(totalTime, startWith);
		}
	}

	public void SetHudButtonStatusLabel(int slot, string labelText) {
		if (model.IsHuman && hudButtons[slot] != null) {
			superWeaponControllers[slot].SetButtonStatusLabel(labelText);
		}
	}

	public bool IsHudButtonEnabledForSlot(int slot) {
		return hudButtons[slot].isButtonEnabled;
	}

	public void EnableHudButtonForSlot(int slot) {
		if (model.IsHuman && hudButtons[slot] != null) {
			hudButtons[slot].EnableButton();
		}
	}

	public void PreventControllerFromOverrideForSlot(int slot) {
		superWeaponControllers[slot].StopOverride = true;
	}

	private IEnumerator ProgressDelay(int slot, float startWith) {
		float progressTime = model.GetProgressTime(slot);
		bool killed = false;
		progress[slot] = startWith;
		while (progress[slot] < progressTime) {
			progress[slot] += Time.deltaTime;
			if (coroutineexit) {
				Debug.Log("coroutine is killed");
				killed = true;
				yield break;
			}
			yield return new WaitForEndOfFrame();
		}
		if (!killed) {
			model.OnProgressDone(slot);
			if (startWith > 0) {
				superWeaponControllers[slot].UpdateSuperButtonState(this, new ProgressbarMenu.ProgressbarMenuFinishedArgs());
			}
		}
	}

	/// <summary>
	/// WaitForSeconds runs on scaled time, so multiplying by timeScale holds the flag for about 0.2
	/// real seconds; timers check it every frame, so all running ones see it within that window.
	/// </summary>
	private IEnumerator CoroutineKiller() {
		coroutineexit = true;
		yield return new WaitForSeconds(0.2f * Time.timeScale);
		coroutineexit = false;
	}

	public override void HandleGameStateStopped() {
		StartCoroutineKiller();
	}
}
