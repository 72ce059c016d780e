/*
 * Runs the two superweapon slots of one alliance and links its tech tree to an
 * ISuperWeaponManagerView. A slot gets its type once through ResearchSuperWeapon. Clicks start a
 * build or pick a ready weapon for targeting, and OnProgressDone turns a finished research, build
 * or use into the matching tech tree callback. HUD work is done only when the tech tree's alliance
 * is human. SetView has to come before Init, because Init's Reset drives the view; Load only
 * queues data, which afterLoad later writes into the named alliance's manager.
 */
using UnityEngine;
using System.Runtime.Serialization;
using AI;
using Models;
using Localization;

public class SuperWeaponManagerModel : ISubject, ISaveLoad {
	
	private ISuperWeaponManagerView view;
	
	/// <summary>
	/// Two entries, indexed by slot 0 and 1; NONE marks an unassigned slot, and any other index
	/// throws.
	/// </summary>
	private SuperWeaponTypes[] _assignedTypes;
	private TechTree techTree;

	//used in Load-Process
	private bool isHuman;
	
	public event System.Action<int> StartBuild;
	
	
	public SuperWeaponManagerModel()
	{
		
	}
	
	public void SetView (IObserver view)
	{
		this.view = (ISuperWeaponManagerView) view;
	}
	
	public void Init(TechTree techTree)
	{
		// Reset nulls techTree, so it must run before this assignment. It also clears isHuman, so
		// SetAsHuman has to follow Init.
		Reset();
		this.techTree = techTree;
	}
	
	public void Reset()
	{
		view.StartCoroutineKiller();
		
		_assignedTypes = new SuperWeaponTypes[]{SuperWeaponTypes.NONE, SuperWeaponTypes.NONE};
		
		view.LockHudButton(0);
		view.LockHudButton(1);
		view.DisableHudButton(0);
		view.DisableHudButton(1);
		
		techTree = null;

		isHuman = false;
	}
	
	// Send by yourself, when button is Clicked
	public void BuildSuperWeaponForSlot(int slotInt)
	{
		OnSuperWeaponControllerClicked(slotInt);
	}
	
	// Send by yourself, when button is Clicked
	public void RushSuperWeaponBuildForSlot(int slot) {
		view.RushProgressForSlot(slot);
	}
	
	
	// send by TechTree to trigger the SuperweaponResearch
	// trigger this when the SW is researched (and not available)
	public void ResearchSuperWeapon(int slotInt, SuperWeaponTypes weaponType, bool rush = false)
	{
		
		// Only a slot still holding NONE takes a type; a slot that is already assigned throws
		// until Reset clears it.
		if(_assignedTypes[slotInt] == SuperWeaponTypes.NONE)
		{
			_assignedTypes[slotInt] = weaponType;
			
			// A rush starts the delay 0.1 short of the full time, for example at 119.9 of a
			// 120-second research. GetProgressTime reads the type just assigned, so the slot must
			// be in CanResearch to get the research time rather than the 30-second fallback.
			view.StartProgressDelayForSlot(slotInt, rush ? GetProgressTime(slotInt) - 0.1f : 0f);
			
			if(techTree.GetAlliance().IsHuman)
			{
				view.UnlockHudButton(slotInt);
				view.ShowHudProgressbar(slotInt, GetProgressTime(slotInt), rush ? GetProgressTime(slotInt) - 0.1f : 0f);
				view.SetHudButtonStatusLabel(slotInt, LocalizationManager.getLocalizedString ("14_researching", "---"));
				view.PreventControllerFromOverrideForSlot(slotInt);
			}
		}
		else
			throw new System.Exception("Trying to reassing a SuperWeapon");
	}
	
	
	// SuperWeaponController will trigger this
	public bool OnSuperWeaponControllerClicked(int slotInt, float startWith = 0f, bool duringLoad = false)
	{
		bool isSWUseChosen = false;
		
		// An open radial menu is closed and its command aborted before the player's slot acts.
		if(techTree.GetAlliance().IsHuman && Shell.Instance.Radialmaster.MenuActive)
		{
			Shell.Instance.Radialmaster.EndMenu();
			GameObject.FindObjectOfType<PlayerView>().AbortCommand();
			Debug.Log ("Closing RadialMenu");
		}
		// During load the enabled check is skipped because restored buttons may still be disabled;
		// a computer alliance has no button.
		if(techTree.GetAlliance().IsHuman && !view.IsHudButtonEnabledForSlot(slotInt) && !duringLoad)
			return false; 
		
		// CanBuild starts the build for any alliance but fires StartBuild only for a human one.
		// CanUse selects the weapon on the player's view and returns true only for a human
		// alliance. Every other state does nothing.
		if(techTree.GetSuperWeaponState(_assignedTypes[slotInt]) == TechTreeSuperWeapon.WeaponStates.CanBuild)
		{
			view.StartProgressDelayForSlot(slotInt, startWith);
			
			if(techTree.GetAlliance().IsHuman)
			{
				view.ShowHudProgressbar(slotInt, GetProgressTime(slotInt), startWith);
				view.SetHudButtonStatusLabel(slotInt, LocalizationManager.getLocalizedString ("14_building", "---"));

				if(StartBuild != null)
					StartBuild(slotInt);
			}
		}
		else if(techTree.GetSuperWeaponState(_assignedTypes[slotInt]) == TechTreeSuperWeapon.WeaponStates.CanUse)
		{
			if(techTree.GetAlliance().IsHuman) {
				GameObject.Find ("Player1Control").GetComponent<PlayerView>().SelectSuperWeapon(slotInt);
				view.DisableHudButton(slotInt);
				isSWUseChosen = true;
			}
		}
		
		return isSWUseChosen;
	}
	
	
	//is sent by yourself when player confirms use with Click at the ground
	public void ConfirmSuperWeaponUse(int slotInt)
	{
		// The three listed types are reusable and go through ConfirmReusableWeaponUse instead.
		// Every other type advances at once via OnProgressDone, so calling both methods acts once.
		if(_assignedTypes[slotInt] != SuperWeaponTypes.STEALTHBOMBER
		   && _assignedTypes[slotInt] != SuperWeaponTypes.INFILTRATORS
		   && _assignedTypes[slotInt] != SuperWeaponTypes.SATELLITE) {
			OnProgressDone(slotInt);
		}
	}
	
	//is sent by yourself when player confirms use with Click at the ground
	public void ConfirmReusableWeaponUse(int slotInt)
	{
		SuperWeaponTypes type = GetAssignedTypeForSlot(slotInt);
		if(_assignedTypes[slotInt] == SuperWeaponTypes.STEALTHBOMBER
		   || _assignedTypes[slotInt] == SuperWeaponTypes.INFILTRATORS
		   || _assignedTypes[slotInt] == SuperWeaponTypes.SATELLITE) {
			techTree.OnSuperWeaponInUse(type, slotInt);
		}
	}
	
	public void AbortSuperWeaponUse(int slotInt)
	{
		if(techTree.GetAlliance().IsHuman)
		{
			// Only CanUse and Idle re-enable the button; a slot in any other state leaves it
			// untouched.
			switch(techTree.GetSuperWeaponState(_assignedTypes[slotInt])) {
			case TechTreeSuperWeapon.WeaponStates.CanUse:
			case TechTreeSuperWeapon.WeaponStates.Idle:
				view.EnableHudButtonForSlot(slotInt);
				break;
			}
		}
	}
	
	public void ConfirmReuseableHomecoming(SuperWeaponTypes swType) {
		// A type with no slot gives -1, and indexing _assignedTypes with it throws.
		int slotInt = GetAssignedSlotForType(swType);
		if(_assignedTypes[slotInt] == SuperWeaponTypes.STEALTHBOMBER
		   || _assignedTypes[slotInt] == SuperWeaponTypes.INFILTRATORS
		   || _assignedTypes[slotInt] == SuperWeaponTypes.SATELLITE) {
			TechTreeSuperWeapon weapon;
			techTree.SuperWeapons.TryGetValue(swType, out weapon);
			if(weapon != null) {
				// After the in-use mark for the slot is cleared, the state change is announced
				// again so listeners redraw, and then a human player's button is enabled again.
				techTree.SuperWeapons[swType].UnsetWeaponInUse(slotInt);
			}
			techTree.TriggerSuperWeaponStateChange(techTree.SuperWeapons[_assignedTypes[slotInt]], slotInt);
			if(techTree.GetAlliance().IsHuman) {
				view.EnableHudButtonForSlot(slotInt);
			}
		}
	}
	
	public void ConfirmReuseableDestroyed(SuperWeaponTypes swType) {
		int slotInt = GetAssignedSlotForType(swType);
		// Checks the type passed in, not the slot's type. For an InUse reusable weapon,
		// OnProgressDone calls OnResearchedSuperWeapon.
		if(swType == SuperWeaponTypes.STEALTHBOMBER
		   || swType == SuperWeaponTypes.INFILTRATORS
		   || swType == SuperWeaponTypes.SATELLITE) {
			OnProgressDone(slotInt);
		}
	}
	
	public void OnProgressDone(int slotInt)
	{
		bool isOwnState = false;
		switch(techTree.GetSuperWeaponState(_assignedTypes[slotInt]))
		{
		case TechTreeSuperWeapon.WeaponStates.Idle:
			throw new System.Exception("SuperWeaponManager::OnProgressDone with State Idle. Should never happen");
		
		case TechTreeSuperWeapon.WeaponStates.CanResearch:
			techTree.OnResearchedSuperWeapon(_assignedTypes[slotInt], slotInt);
			isOwnState = true;
			break;
		
		case TechTreeSuperWeapon.WeaponStates.CanBuild:
			techTree.OnBuiltSuperWeapon(_assignedTypes[slotInt], slotInt);
			isOwnState = true;
			break;
		
		case TechTreeSuperWeapon.WeaponStates.CanUse:
			techTree.OnUsedSuperWeapon(_assignedTypes[slotInt], slotInt);
			isOwnState = true;
			break;
		case TechTreeSuperWeapon.WeaponStates.InUse:
			Debug.Log("Slot: " + slotInt);
			techTree.OnResearchedSuperWeapon(_assignedTypes[slotInt], slotInt);
			isOwnState = true;
			break;
		default:
			break;
		}

		// The state is read after the tech tree callback, so if the callback left the weapon
		// InUse, the human player's button is not re-enabled. A state handled by no case never
		// enables it.
		TechTreeSuperWeapon weapon;
		techTree.SuperWeapons.TryGetValue(_assignedTypes[slotInt], out weapon);
		if(weapon.WeaponState != TechTreeSuperWeapon.WeaponStates.InUse && isOwnState && techTree.GetAlliance().IsHuman) {
			view.EnableHudButtonForSlot(slotInt);
		}
	}
	
	//return time in seconds
	public float GetProgressTime(int slotInt)
	{
		// Example: a slot in CanUse or InUse matches neither table and falls back to 30 seconds.
		if(techTree.GetSuperWeaponState(_assignedTypes[slotInt]) == TechTreeSuperWeapon.WeaponStates.CanResearch)
			return AISettings.TIME_TO_RESEARCH_SUPERWEAPON[_assignedTypes[slotInt]];
		else if(techTree.GetSuperWeaponState(_assignedTypes[slotInt]) == TechTreeSuperWeapon.WeaponStates.CanBuild)
			return AISettings.TIME_TO_BUILD_SUPERWEAPON[_assignedTypes[slotInt]];
		
		Debug.LogWarning("Warning! SuperWeaponManager::GetProgressTime falling back to default [30 sec]");
		return 30f;
	}
	
	// returns type of Superweapon that assigned to corresponding slot
	public SuperWeaponTypes GetAssignedTypeForSlot(int slotInt)
	{
		return _assignedTypes[slotInt];
	}
	
	private int GetAssignedSlotForType(SuperWeaponTypes swType) {
		for (int i = 0; i < _assignedTypes.Length; i++) {
			if(_assignedTypes[i].Equals(swType)) {
				return i;
			}
		}
		return -1;
	}
	
	// called by alliance to set human alliances
	public void SetAsHuman()
	{
		isHuman = true;
	}
	
	//used by AI
	public bool IsHuman
	{
		get{return isHuman;}
	}
	
	public ISuperWeaponManagerView View {
		get {
			return view;
		}
	}

	public object Load (SerializationInfo info)
	{
		SaveLoadMetaInfo.SWMMInfo swmmInfo = new SaveLoadMetaInfo.SWMMInfo();
		swmmInfo.alliance = (Models.UsedAlliances.AllianceName) info.GetValue("allianceName", typeof(Models.UsedAlliances.AllianceName));
		swmmInfo.isHuman = info.GetBoolean ("isHuman");
		swmmInfo.swts = (SuperWeaponTypes[]) info.GetValue ("_assignedTypes", typeof(SuperWeaponTypes[]));
		
		// Nothing is applied to this instance here; the entry waits in SaveLoadMetaInfo.swmms
		// until afterLoad receives it.
		SaveLoadMetaInfo.swmms.Add (swmmInfo);
		return null; //wegen interface :)
	}
	
	public void afterLoad(SaveLoadMetaInfo.SWMMInfo info) {
		// Writes into the manager of the alliance found by name, not into this instance. techTree
		// is taken from that alliance because it is not saved.
		AllianceModel alliance = SaveLoadUtil.GetAllianceByName (info.alliance);
		SuperWeaponManagerModel swmm = alliance.SuperWeaponManager;
		swmm._assignedTypes = info.swts;
		swmm.techTree = alliance.GetTechTree ();
		swmm.isHuman = info.isHuman;
	}
	
	public void Save (SerializationInfo info)
	{
		info.AddValue("_assignedTypes", _assignedTypes);
		// techTree has to be set, because the alliance name comes from it; these keys must match
		// the ones Load reads.
		info.AddValue("allianceName", techTree.GetAlliance().Name);
		info.AddValue ("isHuman", isHuman);
	}
}
