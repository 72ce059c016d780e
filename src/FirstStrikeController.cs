/*
 * Runs a HUD button for the first-strike ability, which is usable only while the player's alliance
 * has at least nine rockets. InitAndStart reads the current rocket count and subscribes to
 * weapon-count changes, and each change recomputes availability and redraws the button through
 * UpdateButtonState. A click from the button or from the input event selects the ability and
 * disables the button. A later click, when the ability is selected and no progress runs, aborts
 * it. Save and Load keep availability, and AfterLoad reruns InitAndStart and reopens the progress
 * bar when stored progress is above zero.
 */
using UnityEngine;
using System;
using Localization;
using System.Runtime.Serialization;

public class FirstStrikeController : HUDButton,ISaveLoad {
	
	public static FirstStrikeController Instance;
	
	private bool IsAvailable;
 
	float progress;

	public tk2dSprite[] minirockets;

	
	#region button-functions

    // Overwrite Awake to init minirockets
    public override void Awake()
    {

        if (Instance == null)
			Instance = this;

        base.Awake();

        // Init minirockets on buttons
        for (int i = 0; i < 9; i++)
        {
            // Needs children Minirockets/Rocket1 to Rocket9 and a minirockets array of at least
            // nine slots, or this line throws.
            minirockets[i] = gameObject.transform.Find("Minirockets/Rocket" + (i + 1)).gameObject.GetComponent<tk2dSprite>();
            minirockets[i].spriteId = minirockets[i].GetSpriteIdByName("2a_missile-holder");
            minirockets[i].GetComponent<Renderer>().enabled = false;
        }
    }

	void OnEnable()
	{
		InputManager.OnFirstStrike += HandleFirstStrikeKey;
	}

	void OnDisable()
	{
		InputManager.OnFirstStrike -= HandleFirstStrikeKey;
	}

	private void HandleFirstStrikeKey(object sender, EventArgs<bool> e)
	{
		OnClick();
	}

	public void OnDestroy()
	{
		try
		{
			// Any exception while reaching the alliance's DME is swallowed, so teardown continues.
			Player.GetPlayerAlliance().DME.NumOfWeaponsChangedEvent -= HandleNumOfWeaponsChangedEvent;
		}
		catch(Exception){}
	}
	
	public override void OnProgressFinished(object sender, ProgressbarMenu.ProgressbarMenuFinishedArgs args)
	{
		// UpdateButtonState enables the button only when nothing is selected, so the selection is
		// cleared here for the button to come back after progress ends.
		selected = false;
		
		
		base.OnProgressFinished(sender, args);
	}
	
	
	/// <summary>
	/// Initializes and activates the item
	/// </summary>
	public override void InitAndStart()
	{
		base.InitAndStart();
		
		// Nine rockets is the threshold here and in the weapon-count handler: 8 keeps the ability
		// locked and 9 unlocks it.
		IsAvailable = Player.GetPlayerAlliance().DME.NumRocketsTotal >= 9;
		
		UpdateButtonState();
		
		// InitAndStart runs again through AfterLoad: the handler is added once.
		Player.GetPlayerAlliance().DME.NumOfWeaponsChangedEvent -= HandleNumOfWeaponsChangedEvent;
		Player.GetPlayerAlliance().DME.NumOfWeaponsChangedEvent += HandleNumOfWeaponsChangedEvent;

	}
	
	/// <summary>
	/// Resets and deactivates the item
	/// </summary>
	public override void Reset()
	{
		IsAvailable = false;
		base.Reset();
	}
	
	/// <summary>
	/// Public method to trigger the button's click action
	/// </summary>
	public void Click()
	{
		OnClick();
	}

	/// <summary>
	/// On button click, 
	/// sets the selected and enables/disbles the respective state of the button 
	/// </summary>
	protected override void OnClick()
	{
		if (isButtonEnabled)
		{
			if (IsAvailable)
			{
				selected = true;
				Player.SelectFirstStrike();
				DisableButton();


			}
		}
		else
		{
			// A click on the disabled button cancels a pending selection, but only while no
			// progress runs.
			if (!inProgress && IsAvailable && selected && !buttonEnabled)
			{
				AbortAction();
				
			}
		}
	}
	
	private void HandleNumOfWeaponsChangedEvent(object sender, AI.NumOfWeaponsChangedArgs e)
	{
		IsAvailable = e.NumWeapons >= 9;
		UpdateButtonState();
	}

	protected void UpdateButtonState(object sender, ProgressbarMenu.ProgressbarMenuFinishedArgs args)
	{
		UpdateButtonState();
	}

	/// <summary>
	/// Updates button state to ready or not ready depending on
	/// availability of this ability
	/// </summary>
	protected override void UpdateButtonState()
	{
		if (IsAvailable)
		{
			if (!InProgress && !selected)
				EnableButton();
			else
			{
				DisableButton();
				
			}
			Debug.Log("Update Button State");
			UnlockButton();


			statusText.text = LocalizationManager.getLocalizedString("14_ready", "---");
			statusText.CheckOverset();
			statusText.Commit();

		}
		else
		{
			LockButton();
			DisableButton();





			statusText.text = LocalizationManager.getLocalizedString("14_FS_lowArsenal", "---");
			statusText.CheckOverset();
			statusText.Commit();
		}
	}

	#endregion
	public void Save(SerializationInfo info)
    {
        info.AddValue("IsAvailable", IsAvailable);


        progressBar.Save(info);
    }
	
	public object Load(SerializationInfo info)
	{
		
		// Fills in the component on the object named Do_NewFirstStrike_, which need not be this
		// one, and returns null.
		FirstStrikeController controller = (FirstStrikeController)GameObject.Find("Do_NewFirstStrike_").GetComponent(typeof(FirstStrikeController));

		controller.IsAvailable = info.GetBoolean("IsAvailable");
		controller.UpdateButtonState();

		controller.progress = (float)info.GetDouble("progress");
		return null;
	}
	public override void AfterLoad() {
		
		// InitAndStart recomputes IsAvailable from the live rocket count, which replaces the
		// loaded value.
		InitAndStart();
		if(progress>0){
			ShowProgressBar(15f,progress);
			
		}
		
	}
}
