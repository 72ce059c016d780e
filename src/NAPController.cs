using UnityEngine;

/// <summary>
/// Truce button; it becomes available on InitAndStart and is locked again on Reset.
/// </summary>
public class NAPController : HUDButton {
	

	private bool _isAvailable;

	public override void Awake()
	{
		
		base.Awake();
	}
	
	void OnEnable()
	{
		InputManager.OnDiplomacy += HandleDiplomacyKey;
	}

	void OnDisable()
	{
		InputManager.OnDiplomacy -= HandleDiplomacyKey;
	}

	private void HandleDiplomacyKey(object sender, EventArgs<bool> e)
	{
		OnClick();
	}

	public void OnDestroy()
	{
		
	}
	
	public override void InitAndStart ()
	{
		base.InitAndStart ();
		_isAvailable = true;
		UpdateButtonState();

	}
	
	public override void Reset()
	{

		// Cleared before base.Reset so the UpdateButtonState it calls shows the unavailable label.
		_isAvailable = false;
		
		base.Reset ();
	}
	
	
	protected override void OnClick ()
	{
		base.OnClick();
	}
	
	

	
	protected override void UpdateButtonState ()
	{
		if(_isAvailable)
		{	
			statusText.text = Localization.LocalizationManager.getLocalizedString ("NAP_availale", "---");
			statusText.CheckOverset();
			statusText.Commit();
			UnlockButton();
			EnableButton();
			Debug.Log("Update Button State");
		}
		else
		{
			LockButton();
			DisableButton();
			statusText.text = Localization.LocalizationManager.getLocalizedString ("NAP_not_availale", "---");
			statusText.CheckOverset();
			statusText.Commit();
		}
	}

}
