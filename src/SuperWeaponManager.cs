/*
 * Runs one assigned super weapon through timed research, build and use steps for a tech tree, and
 * updates a HUD button only when that tree belongs to the player. Init must come first: it clears
 * any earlier assignment and finds the scene's controller, which also serves as the button.
 * ResearchSuperWeapon assigns the type and starts a delay, and clicks start the build delay or
 * hand use over to the player. Finished delays, a confirmed TSAR use and a destroyed stealth
 * bomber all go through OnProgressDone, which advances the weapon by the tree's state at that
 * moment.
 */
using System;
using System.Collections;
using UnityEngine;
using AI;

public class SuperWeaponManager : MonoBehaviour {
	private TechTreeSuperWeapon.WeaponTypes  _assignedType	= TechTreeSuperWeapon.WeaponTypes.NONE;
	private TechTree						 techTree		= null;
	private SuperWeaponController superWeaponController		= null;
	private IHUDButton hudButton							= null;
	/// <summary>
	/// Raised for a short window by CoroutineKiller; a ProgressDelay that starts inside that window
	/// ends without calling OnProgressDone.
	/// </summary>
	private bool coroutineexit;
	


	public void Init(TechTree techTree) {
		Reset();
		this.techTree		= techTree;
		// One controller lookup by name, stored twice: as the concrete type for status labels and
		// as the button interface.
		superWeaponController = GameObject.Find("Do_NewSuperWeapon_").GetComponent<SuperWeaponController>();
		hudButton			= superWeaponController;
	}

	private void Reset() {
		// Stops any pending ProgressDelay, waiting or not, before the type is cleared; a research
		// started right after is not stopped.
		StopAllCoroutines();
		_assignedType	= TechTreeSuperWeapon.WeaponTypes.NONE;
		if(hudButton != null) {
			hudButton.LockButton();
			hudButton.DisableButton();
		}
	}

	public void BuildSuperWeapon() {
		OnSuperWeaponControllerClicked();
	}

	public void ResearchSuperWeapon(TechTreeSuperWeapon.WeaponTypes weaponType) {
		// Once a nonzero type is assigned, later calls throw until Init runs Reset again.
		if(_assignedType == 0) {
			_assignedType	= weaponType;
			StartCoroutine(ProgressDelay());

			if(techTree.IsPlayer) {
				hudButton.UnlockButton();
				hudButton.ShowProgressBar( GetProgressTime() );
				superWeaponController.SetButtonStatusLabel("researching");
			}
		} else {
			throw new Exception("Trying to reassing a SuperWeapon");
		}
	}

	public void OnSuperWeaponControllerClicked() {
		// In CanBuild a click starts the build timer; in CanUse it hands over to the player's
		// SelectSuperWeapon and disables the button until use is confirmed or aborted. Clicks in
		// other states do nothing.
		if(techTree.GetSuperWeaponState(_assignedType) == TechTreeSuperWeapon.WeaponStates.CanBuild) {
			StartCoroutine(ProgressDelay());
			if(techTree.IsPlayer) {
				hudButton.ShowProgressBar( GetProgressTime() );
				superWeaponController.SetButtonStatusLabel("building");
			}
		} else if(techTree.GetSuperWeaponState(_assignedType) == TechTreeSuperWeapon.WeaponStates.CanUse) {
			// Use Weapon
			if(techTree.IsPlayer) {
				GameObject.Find("Player1Control").GetComponent<Player>().SelectSuperWeapon();
				hudButton.DisableButton();
			}
		}
	}


	public void ConfirmSuperWeaponUse() {
		// Only TSAR completes on confirmation; the stealth bomber completes through
		// ConfirmStealthDestroyed instead.
		if(_assignedType == TechTreeSuperWeapon.WeaponTypes.TSAR) {
			OnProgressDone();
		}
	}


	public void AbortSuperWeaponUse() {
		if(techTree.IsPlayer) {
			hudButton.EnableButton();
		}
	}

	public void ConfirmStealthHomecoming() {
		if(_assignedType == TechTreeSuperWeapon.WeaponTypes.STEALTHBOMBER) {
			// A returning bomber triggers a state change on the tree directly, without
			// OnProgressDone, and the button is re-enabled.
			techTree.TriggerSuperWeaponStateChange( techTree.SuperWeapons[ TechTreeSuperWeapon.WeaponTypes.STEALTHBOMBER ] );
			if(techTree.IsPlayer) {
				hudButton.EnableButton();
			}
		}
	}

	public void ConfirmStealthDestroyed() {
		if(_assignedType == TechTreeSuperWeapon.WeaponTypes.STEALTHBOMBER) {
			OnProgressDone();
		}
	}


	private IEnumerator ProgressDelay() {
		float progressTime	= GetProgressTime();
		// The exit flag is checked before the wait; Reset stops a delay that is already waiting.
		if(coroutineexit == true) { yield break;} else {
		yield return new WaitForSeconds(progressTime);
		OnProgressDone();
		}
	}

	private void OnProgressDone() {
		// Research done calls OnResearchedSuperWeapon, build done calls OnBuiltSuperWeapon and use
		// done calls OnUsedSuperWeapon. Idle throws, and any other state only re-enables the
		// button.
		switch( techTree.GetSuperWeaponState(_assignedType) ) {
		case TechTreeSuperWeapon.WeaponStates.Idle:
			throw new Exception("SuperWeaponManager::OnProgressDone with State Idle. Should never happen");
		case TechTreeSuperWeapon.WeaponStates.CanResearch:
			techTree.OnResearchedSuperWeapon(_assignedType);
			break;
			
		case TechTreeSuperWeapon.WeaponStates.CanBuild:
			techTree.OnBuiltSuperWeapon(_assignedType);
			break;
			
		case TechTreeSuperWeapon.WeaponStates.CanUse:
			techTree.OnUsedSuperWeapon(_assignedType);
			break;
			
		default:
			break;
		}

		if(techTree.IsPlayer) {
			hudButton.EnableButton();
		}
	}

	/// <summary>
	/// Only research and build have table entries; in any other state, CanUse included, a warning
	/// is logged and 30 seconds is returned.
	/// </summary>
	private float GetProgressTime() {
		if(techTree.GetSuperWeaponState(_assignedType) == TechTreeSuperWeapon.WeaponStates.CanResearch) {
			return AISettings.TIME_TO_RESEARCH_SUPERWEAPON[_assignedType];
		} else if(techTree.GetSuperWeaponState(_assignedType) == TechTreeSuperWeapon.WeaponStates.CanBuild) {
			return AISettings.TIME_TO_BUILD_SUPERWEAPON[_assignedType];
		} else {
			Debug.LogWarning("Warning! SuperWeaponManager::GetProgressTime falling back to default [30 sec]");
			return 30;
		}
	}

	public TechTreeSuperWeapon.WeaponTypes AssignedType {
		get { return _assignedType; }
	}
	
	/// <summary>
	/// WaitForSeconds runs on scaled time, so multiplying by timeScale makes the window last about
	/// 0.2 real seconds. For example, at timeScale 2 it waits 0.4 game seconds.
	/// </summary>
	public IEnumerator CoroutineKiller() {
		coroutineexit = true;
		yield return new WaitForSeconds(0.2f * Time.timeScale);
		coroutineexit = false;
	}
}
