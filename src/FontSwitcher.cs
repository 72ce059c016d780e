/*
 * Swaps every tk2d text mesh to a font pair that suits the current language, and does it again
 * each time the language changes. Awake hooks UpdateFonts to the localization manager's language
 * event, and Start applies it once. UpdateFonts gathers all loaded tk2dTextMesh objects, inactive
 * ones included, and passes them to SetFontOnTextMeshes. That method picks a white and a blue
 * font, then swaps each mesh's font by whether the current font's name contains "white" or "blue",
 * adjusts word wrap, changes the text case and commits the mesh.
 */
using UnityEngine;

public class FontSwitcher : MonoBehaviour {

	private static FontSwitcher _instance = null;

	public static FontSwitcher Instance {
		get {
			return _instance;
		}
	}

	public tk2dFontData standardWhite;
	public tk2dFontData standardBlue;
	public tk2dFontData ruWhite;
	public tk2dFontData ruBlue;
	public tk2dFontData cnTraditionalWhite;
	public tk2dFontData cnTraditionalBlue;
	public tk2dFontData cnSimplifiedWhite;
	public tk2dFontData cnSimplifiedBlue;
	public tk2dFontData koWhite;
	public tk2dFontData koBlue;
	public tk2dFontData thaiWhite;
	public tk2dFontData thaiBlue;
	public tk2dFontData jpWhite;
	public tk2dFontData jpBlue;


	void Awake() {
		// The last switcher to wake becomes Instance; OnDestroy removes the handler so a destroyed
		// switcher is not called.
		_instance = this;
		Localization.LocalizationManager.OnUpdateLanguage += UpdateFonts;
	}

	void OnDestroy() {
		Localization.LocalizationManager.OnUpdateLanguage -= UpdateFonts;
	}
	// Use this for initialization
	void Start () {
		UpdateFonts();
	}

	public void UpdateFonts() {
		tk2dTextMesh[] txtMeshes = Resources.FindObjectsOfTypeAll(typeof(tk2dTextMesh)) as tk2dTextMesh[];

		SetFontOnTextMeshes(txtMeshes);
	}

	public void SetFontOnTextMeshes(tk2dTextMesh[] txtMeshes, int overrideWordWrap = -1)
	{
		tk2dFontData fontWhite;
		tk2dFontData fontBlue;
		// With the factor at 1 and overrideWordWrap at -1, a wrap width of 200 rounds back to 200.
		float scaleFactor = 1f;
		
		// The Russian flag is checked first and wins over any character mode.
		if (Localization.LocalizationManager.UseRussianFont)
		{
			fontWhite = ruWhite;
			fontBlue = ruBlue;
		}
		else {
			// Modes numbered below 2 use the standard pair; from 2 up a listed mode picks its own
			// pair and any other falls back to standard.
			if( ((int)Localization.LocalizationManager.CharMode) >= 2) {
				
				if( Localization.LocalizationManager.CharMode == Localization.LocalizationManager.CharModes.CHINESE_TRADITIONAL ) {
					fontWhite = cnTraditionalWhite;
					fontBlue = cnTraditionalBlue;
				} else if( Localization.LocalizationManager.CharMode == Localization.LocalizationManager.CharModes.CHINESE_SIMPLIFIED ) {
					fontWhite = cnSimplifiedWhite;
					fontBlue = cnSimplifiedBlue;
				} else if( Localization.LocalizationManager.CharMode == Localization.LocalizationManager.CharModes.JAPANESE ) {
					fontWhite = jpWhite;
					fontBlue = jpBlue;
				} else if( Localization.LocalizationManager.CharMode == Localization.LocalizationManager.CharModes.KOREAN ) {
					fontWhite = koWhite;
					fontBlue = koBlue;
				} else if( Localization.LocalizationManager.CharMode == Localization.LocalizationManager.CharModes.THAI ) {
					fontWhite = thaiWhite;
					fontBlue = thaiBlue;
				} else { 
					fontWhite = standardWhite;
					fontBlue = standardBlue;
				}
				
			} else {
				fontWhite = standardWhite;
				fontBlue = standardBlue;
			}
		}
		
		foreach (tk2dTextMesh txtMesh in txtMeshes)
		{
			try
			{
				// A font whose name holds neither word keeps its font but still gets the wrap and
				// case changes.
				if (txtMesh.font.ToString().ToLower().Contains("white"))
					txtMesh.font = fontWhite;
				else if (txtMesh.font.ToString().ToLower().Contains("blue"))
					txtMesh.font = fontBlue;
				
				if (txtMesh.formatting)
				{
					if (overrideWordWrap == -1)
						txtMesh.wordWrapWidth = Mathf.RoundToInt(txtMesh.wordWrapWidth*scaleFactor);
					else
						txtMesh.wordWrapWidth = overrideWordWrap;
				}
				
				// The original casing is lost, so texts become all upper case for Russian and all
				// lower case otherwise.
				if (Localization.LocalizationManager.UseRussianFont)
				{
					txtMesh.text = txtMesh.text.ToUpper();
				}
				else
				{
					txtMesh.text = txtMesh.text.ToLower();
				}
				
				txtMesh.Commit();
			}
			catch (System.Exception)
			{
				// A failing mesh is logged and skipped, and the rest are still processed.
				Debug.LogWarning("could not change font in " + txtMesh);
			}
		}
	}
}
