using UnityEngine;

using Models;
using FirstStrike.Player.SuperWeapon;

/// <summary>
/// Implementation of a single superweapon button. One button for each weapon, of course.
/// </summary>
public class SuperWeaponButton : GameStatusListenerMonoBehaviour
{
    // Fields
    // 1. Public fields
    /// <summary>
    /// The weapon type this button inherit to.
    /// </summary>
    public SuperWeaponTypes weaponType;

    /// <summary>
    /// The unselected image id.
    /// </summary>
    public int unselectedID;

    /// <summary>
    /// The selected image id.
    /// </summary>
    public int selectedID;

    // 2. Protected fields
    /// <summary>
    /// The button's image.
    /// </summary>
    protected tk2dSprite button;

    /// <summary>
    /// The lock icon's image.
    /// </summary>
    protected tk2dSprite lockIcon;

    /// <summary>
    /// Flag for button enability.
    /// </summary>
    protected bool buttonEnabled;

    /// <summary>
    /// Indicator for button is locked.
    /// </summary>
    protected bool locked;

    // 3. Private fields
    /// <summary>
    /// The temporary unlock/enable flag for temporary button usage.
    /// </summary>
    public bool buttonTempEnabled;

    /// <summary>
    /// The super weapon screen for button interaction with the ui
    /// </summary>
    private SuperWeaponScreen superWeaponScreen;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        // The children "Button" and "Lock" must exist, or Awake throws.
        this.button = this.transform.Find("Button").GetComponent<tk2dSprite>();
        this.lockIcon = this.transform.Find("Lock").GetComponent<tk2dSprite>();

        // The screen is fetched in Awake because OnEnable subscribes to it and runs before Start.
        this.superWeaponScreen = this.gameObject.GetComponentInParent<SuperWeaponScreen>();
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        SetupGameStatusListener();
        UpdateButtonState();
    }

    void OnDestroy()
    {
        TearDownGameStatusListener();
    }

    /// <summary>
    /// Called by the game status listener when the game status is reset as a result of a failure.
    /// </summary>
    public override void HandleGameStateReset()
    {
        Reset();
    }

    // Events
    void OnEnable()
    {
        this.gameObject.GetComponent<tk2dUIItem>().OnClick += OnClick;
        this.superWeaponScreen.OnUpdate += this.UpdateButtonState;
    }

    void OnDisable()
    {
        this.gameObject.GetComponent<tk2dUIItem>().OnClick -= OnClick;
        this.superWeaponScreen.OnUpdate -= this.UpdateButtonState;
    }

    // Methods

    private void Reset()
    {
        UpdateButtonState();
    }

    /// <summary>
    /// Raises the click event and can enable temporary mode.
    /// </summary>
    /// <param name="setTempEnabled">Enable temporary weapon flag TRUE - on</param>
    public void OnClick(bool setTempEnabled)
    {
        if (setTempEnabled)
        {
            this.buttonTempEnabled = true;
        }

        this.superWeaponScreen.OnClick(this.weaponType);
    }

    /// <summary>
    /// Raises the click event and without temporary mode.
    /// </summary>
    public void OnClick()
    {
        this.buttonTempEnabled = false;
        this.superWeaponScreen.OnClick(this.weaponType);
    }

    /// <summary>
    /// Updates the button's state dependig on its lock and usage.
    /// </summary>
    public void UpdateButtonState()
    {// Is it unlocked? A quick function call could provide you with that information!
        // Ok...unlocked? It's on!
        // Okay...it is in use? Then show him that!

        this.DisableButton();
        this.LockButton();
        this.ButtonInactive();

        // A temporary enable unlocks the button even when UnlockManager still reports the weapon
        // as locked.
        if (UnlockManager.Instance.IsSuperWeaponUnlocked(weaponType) || this.buttonTempEnabled == true)
        {
            this.UnlockButton();
            this.EnableButton();
        }

        var selectedWeapons = FirstStrike.Player.PlayerSelection.Instance.ChosenWeapons;
        // Up to two weapons can be chosen; highlighter 0 or 1 follows the button chosen in that
        // slot.
        if (selectedWeapons[0] == weaponType || selectedWeapons[1] == weaponType)
        {
            this.ButtonActive();

            // Set the position of the weapon highlighter
            if (selectedWeapons[0] == weaponType)
            {
                this.superWeaponScreen.highlighters[0].transform.position = this.button.transform.position;
            }
            else if (selectedWeapons[1] == weaponType)
            {
                this.superWeaponScreen.highlighters[1].transform.position = this.button.transform.position;
            }
        }
    }

    public void EnableButton()
    {
        // Input goes through the collider on the button's parent, so turning it off blocks clicks
        // without hiding the sprite.
        this.button.transform.parent.GetComponent<Collider>().enabled = true;
        this.buttonEnabled = true;
    }

    public void DisableButton()
    {
        this.button.transform.parent.GetComponent<Collider>().enabled = false;
        this.buttonEnabled = false;
    }

    public void ButtonActive()
    {
        this.button.SetSprite(selectedID);
    }

    /// <summary>
    /// Gets value indicating wether this button is currently enabled or not.
    /// </summary>
    public bool IsEnabled { get { return this.buttonEnabled; } }

    public void ButtonInactive()
    {
        this.button.SetSprite(unselectedID);
    }

    public void LockButton()
    {
        this.lockIcon.GetComponent<Renderer>().enabled = true;
        // The quarter-alpha tint stays until UnlockButton restores full opacity.
        this.button.color = new Color(1f, 1f, 1f, 0.25f);
        this.button.SetSprite(unselectedID);
        this.locked = true;
    }

    public void UnlockButton()
    {
        this.lockIcon.GetComponent<Renderer>().enabled = false;
        this.button.color = new Color(1f, 1f, 1f, 1f);
        this.locked = false;
    }

    /// <summary>
    /// Gets the type of the super weapon this button inherit to.
    /// </summary>
    /// <value>The type of the super weapon.</value>
    public SuperWeaponTypes GetSuperWeaponType { get { return this.weaponType; } }
}
