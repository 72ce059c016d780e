using UnityEngine;
using System;
using System.Collections;
using System.Runtime.Serialization;

/// <summary>
/// The countdown bar under a HUD button: DoCountown shows the front sprite and shrinks it from full
/// to empty over the given seconds, then hides it and raises ProgressbarMenuFinishedEvent.
/// </summary>
public class ProgressbarMenu : MonoBehaviour {

	public class ProgressbarMenuFinishedArgs : EventArgs {
	}

	public event EventHandler<ProgressbarMenuFinishedArgs> ProgressbarMenuFinishedEvent;

	/// <summary>
	/// The bar; its renderer is on only while a countdown runs.
	/// </summary>
	public tk2dSlicedSprite front;

	private float totalTime;
	/// <summary>
	/// Seconds of the running countdown already gone; 0 while none runs.
	/// </summary>
	private float progress;
	private bool counting;
	private Vector3 fullScale = Vector3.one;
	private bool fullScaleKept;

	/// <summary>
	/// The bar starts hidden (unless a countdown began before the first frame).
	/// </summary>
	void Start() {
		if (!counting) {
			Hide();
		}
	}

	/// <summary>
	/// Counts time seconds down, as if startWith of them were already gone (a resumed countdown).
	/// A countdown already running is replaced.
	/// </summary>
	public void DoCountown(float time, float startWith = 0f) {
		StopAllCoroutines();
		if (!fullScaleKept) {
			fullScale = front.scale;
			fullScaleKept = true;
		}
		totalTime = time;
		progress = startWith;
		counting = true;
		front.GetComponent<Renderer>().enabled = true;
		ShowProgress();
		StartCoroutine(Countdown());
	}

	private IEnumerator Countdown() {
		while (progress < totalTime) {
			yield return null;
			progress += Time.deltaTime;
			ShowProgress();
		}
		Finish();
	}

	private void ShowProgress() {
		float left = totalTime > 0f ? Mathf.Clamp01(1f - progress / totalTime) : 0f;
		front.scale = new Vector3(fullScale.x * left, fullScale.y, fullScale.z);
	}

	/// <summary>
	/// Stops and hides the bar; a countdown it stops ends as finished, so its button leaves the
	/// progress state.
	/// </summary>
	public void Reset() {
		StopAllCoroutines();
		if (counting) {
			Finish();
		} else {
			Hide();
		}
	}

	private void Finish() {
		counting = false;
		Hide();
		if (ProgressbarMenuFinishedEvent != null) {
			ProgressbarMenuFinishedEvent(this, new ProgressbarMenuFinishedArgs());
		}
	}

	private void Hide() {
		progress = 0f;
		if (fullScaleKept) {
			front.scale = fullScale;
		}
		front.GetComponent<Renderer>().enabled = false;
	}

	/// <summary>
	/// Writes the seconds gone of a running countdown as "progress" (0 when none runs).
	/// </summary>
	public void Save(SerializationInfo info) {
		info.AddValue("progress", (double)progress);
	}
}
