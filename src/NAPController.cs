/*
 * Drives the HUD button that lets the player ask another alliance for a pact. InitAndStart marks
 * it available and Reset marks it unavailable, and the diplomacy key acts like a click. Each click
 * queues at most one request to the alliance picked through ChooseAlliance.
 */
using UnityEngine;

public class NAPController : HUDButton {
	

	/// <summary>
	/// Only InitAndStart and Reset change this flag.
	/// </summary>
	private bool _isAvailable;
	private Models.UsedAlliances.AllianceName chosenAlliance;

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
		// base.InitAndStart runs this class's Reset, which clears _isAvailable, so the flag is set
		// afterwards.
		base.InitAndStart ();
		_isAvailable = true;
		UpdateButtonState();

	}
	
	public override void Reset()
	{

		_isAvailable = false;
		
		base.Reset ();
	}
	
	
	/// <summary>
	/// The alliance the next click asks for a pact, as a scene's alliance button chooses it.
	/// </summary>
	public void ChooseAlliance(Models.UsedAlliances.AllianceName alliance)
	{
		chosenAlliance = alliance;
	}
	
	/// <summary>
	/// Asks the chosen alliance of the game for a pact; its planner answers on its turn.
	/// </summary>
	protected override void OnClick ()
	{
		base.OnClick();
		Models.AllianceModel own = Player.GetPlayerAlliance();
		Models.AllianceModel other = SaveLoadUtil.GetAllianceByName(chosenAlliance);
		// A new request is blocked by any of these: a pending request to the chosen alliance from
		// any requester, an existing pact, choosing the player's own alliance, or an alliance not
		// in the game's list.
		if(isButtonEnabled && other != own && Shell.Instance.Game.GetAlliancesList().Contains(other)
		   && !NAP.NAPManager2.Instance.AreInPact(own, other) && !NAP.NAPManager2.Instance.ListRequests.Exists(r => r.receiver == other.Name))
		{
			NAP.NAPManager2.Instance.ListRequests.Add(new NAP.NAPRequest2 { requester = own.Name, receiver = other.Name });
			Debug.Log(own.Name + " asks " + other.Name + " for a pact");
		}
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
