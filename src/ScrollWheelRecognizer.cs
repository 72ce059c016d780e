using System;
using Models;
using UnityEngine;



/// <summary>
/// Sends scroll changes to listeners as a zoom amount scaled by the player's preference.
/// </summary>
public class ScrollWheelRecognizer : GameStatusListenerMonoBehaviour {

	public static ScrollWheelRecognizer Instance { get; private set; }

	public event Action<float> Updated;

    void Awake()
    {
        Instance = this;
    }

    private int zoomStrength;

    void Start()
    {
        UpdateZoomStrenght();
        SetupGameStatusListener();
    }

    void OnDestroy()
    {
        TearDownGameStatusListener();
    }

	float lastScroll = float.NaN;

	void Update ()
	{
		float scroll = Input.GetAxis("Mouse ScrollWheel");
		// The axis is this frame's scroll, so every non-zero value fires, and a change (back to 0)
		// too; the first frame always fires, since NaN never equals any value.
		if (scroll != lastScroll || scroll != 0f)
		{
			lastScroll = scroll;
			if (Updated != null)
				Updated(scroll*-1f*zoomStrength);
		}
	}

    private void UpdateZoomStrenght()
    {
        // Preference default 4 plus one gives 5, so a stored 0 still gives a non-zero strength of
        // 1.
        zoomStrength = CydaNix.PlayerPrefsCommon.GetInt("ZoomStrength",4) + 1;
    }

    /// <summary>
    /// Re-read on start and resume so a preference changed in the menu takes effect.
    /// </summary>
    public override void HandleGameStateStarted()
    {
        UpdateZoomStrenght();
    }

    public override void HandleGameStateResumed()
    {
        UpdateZoomStrenght();
    }
}
