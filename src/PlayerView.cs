using System;
using UnityEngine;
using Models;
using FirstStrike.Player;

/// <summary>
/// On "Player1Control": the human player's hands. A tap on one of the player's nations selects it;
/// a command (key, HUD button or radial menu) then acts on the selected nation at once, or, for
/// attack, expand, first strike and super weapon, on the nation of the next tap, read through
/// LookUpTextureColor, as a request of the HumanPlayer.
/// </summary>
public class PlayerView : GameStatusListenerMonoBehaviour {

	public enum Command {
		None,
		Attack,
		Expand,
		QuickDefend,
		BuildCruise,
		BuildIRBM,
		BuildICBM,
		Debuild,
		Research,
		FirstStrike,
		SuperWeapon
	}

	public LookUpTextureColor lookUp;
	// The branch the Research command researches.
	public AI.TechTree.Branches researchBranch = AI.TechTree.Branches.MISSILE;
	public int selectedTargetCount;

	private Command command = Command.None;
	private int superWeaponSlot = -1;
	private NationModel selectedNation;
	// The selections kept under the multi-select numbers.
	private NationModel[] storedSelections = new NationModel[10];

	public Command CurrentCommand {
		get { return command; }
	}

	public NationModel SelectedNation {
		get { return selectedNation; }
	}

	private HumanPlayer Human {
		get { return GetComponent<Controllers.HumanPlayerController>().GetHumanPlayer(); }
	}

	public AllianceModel GetPlayerAlliance() {
		return Shell.Instance.Game.GetPlayerAlliance();
	}

	void Start() {
		SetupGameStatusListener();
	}

	void OnDestroy() {
		TearDownGameStatusListener();
	}

	/// <summary>
	/// A reset game leaves nothing selected and no command waiting.
	/// </summary>
	public override void HandleGameStateReset() {
		selectedNation = null;
		command = Command.None;
		superWeaponSlot = -1;
		Array.Clear(storedSelections, 0, storedSelections.Length);
	}

	void OnEnable() {
		InputManager.OnAttack += HandleAttackKey;
		InputManager.OnExpand += HandleExpandKey;
		InputManager.OnQuickDefend += HandleQuickDefendKey;
		InputManager.OnBuildCruise += HandleBuildCruiseKey;
		InputManager.OnBuildIRBM += HandleBuildIRBMKey;
		InputManager.OnBuildICBM += HandleBuildICBMKey;
		InputManager.OnDebuild += HandleDebuildKey;
		InputManager.OnResearch += HandleResearchKey;
		InputManager.OnSetMultiSelect += HandleSetMultiSelectKey;
		InputManager.OnGetMultiSelect += HandleGetMultiSelectKey;
	}

	void OnDisable() {
		InputManager.OnAttack -= HandleAttackKey;
		InputManager.OnExpand -= HandleExpandKey;
		InputManager.OnQuickDefend -= HandleQuickDefendKey;
		InputManager.OnBuildCruise -= HandleBuildCruiseKey;
		InputManager.OnBuildIRBM -= HandleBuildIRBMKey;
		InputManager.OnBuildICBM -= HandleBuildICBMKey;
		InputManager.OnDebuild -= HandleDebuildKey;
		InputManager.OnResearch -= HandleResearchKey;
		InputManager.OnSetMultiSelect -= HandleSetMultiSelectKey;
		InputManager.OnGetMultiSelect -= HandleGetMultiSelectKey;
	}

	private void HandleAttackKey(object sender, EventArgs<bool> e) { SetCommand(Command.Attack); }
	private void HandleExpandKey(object sender, EventArgs<bool> e) { SetCommand(Command.Expand); }
	private void HandleQuickDefendKey(object sender, EventArgs<bool> e) { SetCommand(Command.QuickDefend); }
	private void HandleBuildCruiseKey(object sender, EventArgs<bool> e) { SetCommand(Command.BuildCruise); }
	private void HandleBuildIRBMKey(object sender, EventArgs<bool> e) { SetCommand(Command.BuildIRBM); }
	private void HandleBuildICBMKey(object sender, EventArgs<bool> e) { SetCommand(Command.BuildICBM); }
	private void HandleDebuildKey(object sender, EventArgs<bool> e) { SetCommand(Command.Debuild); }
	private void HandleResearchKey(object sender, EventArgs<bool> e) { SetCommand(Command.Research); }
	private void HandleSetMultiSelectKey(object sender, EventArgs<int> e) { storedSelections[e.Value] = selectedNation; }

	/// <summary>
	/// A kept selection comes back while the nation is still the player's.
	/// </summary>
	private void HandleGetMultiSelectKey(object sender, EventArgs<int> e) {
		NationModel stored = storedSelections[e.Value];
		if (stored != null && stored.Alliance == GetPlayerAlliance()) {
			Select(stored);
		}
	}

	void Update() {
		if (Input.GetMouseButtonDown(0)) {
			Tap(Input.mousePosition);
		}
	}

	/// <summary>
	/// The player's tap at a screen point: the nation under it, if any, is handled.
	/// </summary>
	public void Tap(Vector3 screenPosition) {
		if (Shell.Instance.Game == null || !Shell.Instance.Game.IsRunning) {
			return;
		}
		if (lookUp == null) {
			lookUp = FindObjectOfType<LookUpTextureColor>();
		}
		NationModel nation = lookUp.MakeColorCast(screenPosition);
		if (nation == null) {
			return;
		}
		Vector3 hitpoint = nation.Position;
		RaycastHit hit;
		if (Physics.Raycast(Camera.main.ScreenPointToRay(screenPosition), out hit)) {
			hitpoint = hit.point;
		}
		HandleTap(nation, hitpoint);
	}

	/// <summary>
	/// With a command waiting for a target the nation is its target; otherwise a nation of the
	/// player's alliance becomes the selected one.
	/// </summary>
	public void HandleTap(NationModel nation, Vector3 hitpoint) {
		AllianceModel own = GetPlayerAlliance();
		ForgetLostSelection();
		switch (command) {
		case Command.Attack:
			if (selectedNation != null) {
				bool launched = Human.RequestRocketLaunch(selectedNation, hitpoint, nation);
				if (!launched) {
					Debug.Log(selectedNation.NationName + " cannot launch");
				}
				Done();
			}
			break;
		case Command.Expand:
			if (selectedNation != null) {
				Human.ExpandTo(selectedNation, nation);
				Done();
			}
			break;
		case Command.FirstStrike:
			Human.RequestFirstStrike(hitpoint, nation);
			if (FirstStrikeController.Instance != null) {
				FirstStrikeController.Instance.ShowProgressBar(15f);
			}
			Done();
			break;
		case Command.SuperWeapon:
			selectedTargetCount++;
			Human.RequestSuperWeapon(own.SuperWeaponManager.GetAssignedTypeForSlot(superWeaponSlot), hitpoint, nation);
			Done();
			break;
		default:
			if (nation.Alliance == own) {
				Select(nation);
			}
			break;
		}
	}

	private void Select(NationModel nation) {
		selectedNation = nation;
		Shell.Instance.Radialmaster.StartMenu();
		Debug.Log("Selected " + nation.NationName);
	}

	/// <summary>
	/// The radial menu's research buttons: the selected nation researches the branch.
	/// </summary>
	public void SelectResearch(AI.TechTree.Branches branch) {
		researchBranch = branch;
		SetCommand(Command.Research);
	}

	public void SetCommand(Command newCommand) {
		if (Shell.Instance.Radialmaster.MenuActive) {
			Shell.Instance.Radialmaster.EndMenu();
		}
		command = newCommand;
		ForgetLostSelection();
		if (selectedNation == null) {
			if (newCommand != Command.FirstStrike && newCommand != Command.SuperWeapon) {
				Debug.Log("Select a nation first");
				command = Command.None;
			}
			return;
		}
		bool done = true;
		switch (newCommand) {
		case Command.QuickDefend:
			Human.RequestQuickDefend(selectedNation);
			break;
		case Command.BuildCruise:
			done = selectedNation.RequestBuild(null, Weapon.WeaponType.Cruise);
			break;
		case Command.BuildIRBM:
			done = selectedNation.RequestBuild(null, Weapon.WeaponType.IRBM);
			break;
		case Command.BuildICBM:
			done = selectedNation.RequestBuild(null, Weapon.WeaponType.ICBM);
			break;
		case Command.Debuild:
			done = selectedNation.RequestDebuild(null, Weapon.WeaponType.Cruise)
				|| selectedNation.RequestDebuild(null, Weapon.WeaponType.IRBM)
				|| selectedNation.RequestDebuild(null, Weapon.WeaponType.ICBM);
			break;
		case Command.Research:
			done = selectedNation.RequestResearch(null, researchBranch);
			break;
		default:
			// waits for the target
			return;
		}
		if (!done) {
			Debug.Log(selectedNation.NationName + " cannot " + newCommand + " now");
		}
		Done();
	}

	public void SelectFirstStrike() {
		command = Command.FirstStrike;
		selectedTargetCount = 0;
	}

	public void SelectSuperWeapon(int slot) {
		command = Command.SuperWeapon;
		superWeaponSlot = slot;
		selectedTargetCount = 0;
	}

	/// <summary>
	/// Drops the waiting command; a chosen super weapon's slot is told.
	/// </summary>
	public void AbortCommand() {
		if (command == Command.SuperWeapon && superWeaponSlot >= 0) {
			GetPlayerAlliance().SuperWeaponManager.AbortSuperWeaponUse(superWeaponSlot);
		}
		command = Command.None;
		superWeaponSlot = -1;
	}

	/// <summary>
	/// A selected nation taken over by another alliance is no longer the player's to command.
	/// </summary>
	private void ForgetLostSelection() {
		if (selectedNation != null && selectedNation.Alliance != GetPlayerAlliance()) {
			selectedNation = null;
		}
	}

	private void Done() {
		Human.ReportPlayerAction(command);
		command = Command.None;
		superWeaponSlot = -1;
	}
}
