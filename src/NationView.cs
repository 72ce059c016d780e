using UnityEngine;
using Models;

/// <summary>
/// On each nation's scene object on the globe; it holds the nation's model, its rocket base, the
/// expander shown while it expands, and shows the model on the nation's Progressbar.
/// </summary>
public class NationView : MonoBehaviour {

	/// <summary>
	/// The alliance the nation belongs to at the start of a game (it stays neutral when that alliance
	/// does not play).
	/// </summary>
	public UsedAlliances.AllianceName allianceName;

	/// <summary>
	/// The nation's name; empty means the object's name.
	/// </summary>
	public string nationName;

	/// <summary>
	/// Optional; taken from the children when not set.
	/// </summary>
	public Progressbar progressbar;

	/// <summary>
	/// What an expansion shows: a BurnSetUp that points at the target.
	/// </summary>
	public GameObject expanderPrefab;

	private NationModel model;
	private GameObject expander;
	private NationState.States shownState = NationState.States.idle;
	private AI.TechTree techTree;

	public NationModel GetModel() {
		if (model == null) {
			model = new NationModel(this);
		}
		return model;
	}

	public RocketBase GetRocketBase() {
		return GetComponent<RocketBase>();
	}

	void Start() {
		if (progressbar == null) {
			progressbar = GetComponentInChildren<Progressbar>();
		}
		if (progressbar != null) {
			progressbar.SetNationModel(GetModel());
		}
		GetModel().Changed += OnModelChanged;
	}

	void OnDestroy() {
		GetModel().Changed -= OnModelChanged;
		if (techTree != null) techTree.TechTreeUpdateEvent -= OnTechTreeUpdate;
	}

	void Update() {
		if (progressbar == null) {
			return;
		}
		NationState.States state = GetModel().CurrentState;
		if (state != shownState) {
			shownState = state;
			Progressbar.Mode mode = NationState.ToProgressbarMode(state);
			if (mode == Progressbar.Mode.IDLE) {
				progressbar.Deactivate();
			} else {
				progressbar.SetToMode(mode);
			}
			progressbar.UpdateWeaponBar();
		}
		if (NationState.ToProgressbarMode(state) != Progressbar.Mode.IDLE) {
			progressbar.Updatepercentage(GetModel().StateProgress);
		}
	}

	/// <summary>
	/// The weapon bar follows the arsenal and the research of the nation's alliance (its rockets'
	/// upgrades); it is shown again when the nation is in an alliance.
	/// </summary>
	private void OnModelChanged(NationModel nation) {
		if (progressbar == null) {
			return;
		}
		if (techTree != null) techTree.TechTreeUpdateEvent -= OnTechTreeUpdate;
		techTree = nation.Alliance != null ? nation.Alliance.GetTechTree() : null;
		if (techTree != null) techTree.TechTreeUpdateEvent += OnTechTreeUpdate;
		if (nation.Alliance != null && !nation.IsDestroyed) {
			progressbar.UpdateWeaponBarVisibility(true);
		}
		progressbar.UpdateWeaponBar();
	}

	private void OnTechTreeUpdate(object sender, AI.TechTreeUpdateArgs e) {
		progressbar.UpdateWeaponBar();
	}

	/// <summary>
	/// Shows the expansion: the expander on the nation, its arrow half way to the target.
	/// </summary>
	public void ShowExpander(NationModel target) {
		DestroyExpander();
		expander = Instantiate(expanderPrefab, transform.position, Quaternion.identity);
		expander.transform.parent = transform;
		expander.GetComponent<BurnSetUp>().LookToCountry(target.Position);
	}

	public void DestroyExpander() {
		if (expander != null) {
			Destroy(expander);
			expander = null;
		}
	}
}
