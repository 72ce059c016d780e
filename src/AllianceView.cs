using UnityEngine;
using Models;

/// <summary>
/// On each alliance's scene object; it holds the alliance's model. Nations name the alliance they
/// start in (NationView.allianceName).
/// </summary>
public class AllianceView : MonoBehaviour {

	public UsedAlliances.AllianceName allianceName;

	/// <summary>
	/// The alliance's emblem on the globe (super weapon paths start there).
	/// </summary>
	public GameObject legacyAllianceEmblem;

	private AllianceModel model;

	public AllianceModel GetModel() {
		if (model == null) {
			model = new AllianceModel(this);
		}
		return model;
	}
}
