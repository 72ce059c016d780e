using System;
using UnityEngine;

/// <summary>
/// The alert box of the prefabs "AlertView" and "AlertViewMobile". Children: "Headline" and
/// "Text" (tk2dTextMesh), one button (a child with a tk2dUIItem, its label a tk2dTextMesh on it or
/// below it) and an optional "Image" whose renderer shows the texture. A click on the button runs the action
/// with the button's title, then Shell hides the alert.
/// </summary>
public class AlertView : MonoBehaviour {
	private tk2dTextMesh headlineText;
	private tk2dTextMesh bodyText;
	private tk2dUIItem button;
	private tk2dTextMesh buttonText;
	private Renderer image;

	private string buttonTitle;
	private Action<string> buttonAction;

	void Awake() {
		headlineText = transform.Find("Headline").GetComponent<tk2dTextMesh>();
		bodyText = transform.Find("Text").GetComponent<tk2dTextMesh>();
		button = GetComponentInChildren<tk2dUIItem>();
		buttonText = button.GetComponentInChildren<tk2dTextMesh>();
		Transform imageTransform = transform.Find("Image");
		if (imageTransform != null) {
			image = imageTransform.GetComponent<Renderer>();
		}
		button.OnClick += HandleClick;
	}

	void OnDestroy() {
		button.OnClick -= HandleClick;
	}

	public void SetContent(string headline, string text, string buttonLabel, Texture2D texture, Action<string> action) {
		buttonTitle = buttonLabel;
		buttonAction = action;

		headlineText.text = headline;
		headlineText.Commit();
		bodyText.text = text;
		bodyText.Commit();
		if (buttonText != null) {
			buttonText.text = buttonLabel;
			buttonText.Commit();
		}
		if (image != null) {
			image.gameObject.SetActive(texture != null);
			if (texture != null) {
				image.material.mainTexture = texture;
			}
		}
	}

	private void HandleClick() {
		if (buttonAction != null) {
			buttonAction(buttonTitle);
		}
		Shell.Instance.HideAlertView();
	}
}
