/*
 * Writes a localized string into the tk2dTextMesh on the same object on Start, and again each time
 * the language changes. It subscribes to OnUpdateLanguage in Awake and removes itself in
 * OnDestroy, so the static event stops calling destroyed components.
 */
using UnityEngine;

public class LocalizeThis : MonoBehaviour {

	public string myID = string.Empty;
	public string suffix = string.Empty;
	public string prefix = string.Empty;

	public string locSuffix = string.Empty;
	public string locPrefix = string.Empty;


	void Awake(){
		Localization.LocalizationManager.OnUpdateLanguage += UpdateString;
	}
	
	void OnDestroy(){
		Localization.LocalizationManager.OnUpdateLanguage -= UpdateString;
	}
	
	// Use this for initialization
	void Start () {
		UpdateString();
	}
	

	public void UpdateString()
	{
		if(myID != string.Empty)
		{
			tk2dTextMesh myLabel = this.gameObject.GetComponent<tk2dTextMesh>();
			string locizedText = string.Empty;
			locizedText = Localization.LocalizationManager.getLocalizedString (myID, "---");
			if (myLabel != null && locizedText != string.Empty) {
				
				myLabel.text = locizedText;
				// CheckOverset runs on the bare text before any affixes. Then suffix, prefix,
				// locSuffix and locPrefix are added in that order, so locPrefix ends up outermost;
				// a missing key shows "---".
				myLabel.CheckOverset();
				if(suffix != string.Empty){
					myLabel.text += suffix;
				}
				if(prefix != string.Empty){
					myLabel.text = prefix + myLabel.text;
				}
				if(locSuffix != string.Empty){
					myLabel.text += Localization.LocalizationManager.getLocalizedString(locSuffix, "---");
				}
				if(locPrefix != string.Empty){
					myLabel.text = Localization.LocalizationManager.getLocalizedString(locPrefix, "---") + myLabel.text;
				}
			  myLabel.Commit();
			}
		}
	}

}
