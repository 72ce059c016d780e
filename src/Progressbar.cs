/*
 * Draws a nation's status bar: a background sprite picked by mode, a front sprite whose width
 * follows progress, a bonus icon, and a row of rocket sprites that mirror the arsenal. Start
 * records the front's full width and hides the bar; SetToMode picks sprites, shows the bar and
 * zeroes progress, and Updatepercentage rescales the front. UpdateWeaponBar reads the NationModel
 * given through SetNationModel, so that call must come first, and fills the rocket slots in order,
 * weapons first and empty holders last. HideBarAndProgress hides rockets and bar together.
 */
using UnityEngine;
using System;

using Models;

/// <summary>
/// Progressbar script.
/// </summary>
public class Progressbar : MonoBehaviour
{
    public enum Mode
    {
        IDLE,
        Build,
        DeBuild,
        Research,
        Expand,
        Cooldown,
        Burning
    }

    private Mode mode;

    private NationModel nationModel;

    public tk2dSlicedSprite back;
    public tk2dSlicedSprite front;
    public tk2dSprite bonusicon;
    public tk2dSprite[] rockets;

    /// <summary>
    /// Width of the front sprite as placed in the scene; it stays 0 until Start runs, so earlier
    /// updates draw nothing.
    /// </summary>
    private float hundredpercent;

    void Start()
    {
        this.hundredpercent = this.front.dimensions.x;
        this.Deactivate();
    }

    /// <summary>
    /// Sets the model for the nation that owns this progress bar
    /// </summary>
    /// <param name="nationModel">Nation model.</param>
    public void SetNationModel(NationModel nationModel)
    {
        this.nationModel = nationModel;
    }

    /// <summary>
    /// Updates the progressbar.
    /// </summary>
    /// <param name="perc">Progress in percent.</param>
    public void Updatepercentage(float perc)
    {
        // perc is a fraction: with a full width of 200, 0.25 gives 50 and 1 fills the bar, while
        // 25 would make it 25 times wider.
        front.dimensions = new Vector2(this.hundredpercent * perc, front.dimensions.y);
    }

    /// <summary>
    /// Sets type and appearance of the progessbar.
    /// </summary>
    /// <param name="mode">Building, Researching... calculates in Mode enum.</param>
    public void SetToMode(Progressbar.Mode mode)
    {
        this.mode = mode;
        // Build and DeBuild change only the background, keeping the previous bonus icon and
        // leaving the rocket slots visible. Burning also leaves them visible, and IDLE changes no
        // sprite yet still shows the bar.
        switch (mode)
        {
            case Mode.Build:
                this.back.spriteId = this.back.GetSpriteIdByName("2a_loadingbar-missilebuild");
                break;
            case Mode.DeBuild:
                this.back.spriteId = this.back.GetSpriteIdByName("2a_loadingbar-missiledebuild");
                break;
            case Mode.Research:
                this.back.spriteId = this.back.GetSpriteIdByName("2a_loadingbar-research");
                this.bonusicon.spriteId = this.bonusicon.GetSpriteIdByName("2a_loadingbar-researchicon");
                // disable weapon slot renderers
                this.HideAllWeaponSlots();
                break;
            case Mode.Expand:
                this.back.spriteId = this.back.GetSpriteIdByName("2a_loadingbar-expand");
                this.bonusicon.spriteId = this.bonusicon.GetSpriteIdByName("2a_loadingbar-expandicon");
                // disable weapon slot renderers
                this.HideAllWeaponSlots();
                break;
            case Mode.Cooldown:
                this.back.spriteId = this.back.GetSpriteIdByName("2a_loadingbar-missiledebuild");
                this.bonusicon.spriteId = this.bonusicon.GetSpriteIdByName("2a_loadingbar-expandicon");
                this.HideAllWeaponSlots();
                break;
            case Mode.Burning:
                this.back.spriteId = this.back.GetSpriteIdByName("2a_loadingbar-burning");
                this.bonusicon.spriteId = this.bonusicon.GetSpriteIdByName("2a_loadingbar-burnicon");
                break;
        }

        // All three renderers are switched on here whatever the mode; Deactivate is the only place
        // that switches them off.
        this.bonusicon.GetComponent<Renderer>().enabled = true;
        this.front.GetComponent<Renderer>().enabled = true;
        this.back.GetComponent<Renderer>().enabled = true;

        this.Updatepercentage(0f);
    }

    /// <summary>
    /// Disables the progressbar.
    /// </summary>
    public void Deactivate()
    {
        this.bonusicon.GetComponent<Renderer>().enabled = false;
        this.front.GetComponent<Renderer>().enabled = false;
        this.back.GetComponent<Renderer>().enabled = false;
        this.mode = Mode.IDLE;
    }


    /// <summary>
    /// Updates the weapon bar data.
    /// </summary>
    public void UpdateWeaponBar()
    {
        // do nothing if cobalted and hide the progressbar and weapon
        if (this.nationModel.Alliance == null || this.nationModel.CurrentState == NationState.States.cobalt)
        {
            // With no alliance there is no tech tree to pick sprites from, so bar and rockets are
            // hidden instead.
            HideBarAndProgress();
            return;
        }

        // get arsenal
        NationArsenal arsenal = this.nationModel.Arsenal;
        AI.TechTree techTree = this.nationModel.Alliance.GetTechTree();

        // ready the weapon data
        tk2dSprite weaponSlot = null;
        Weapon.WeaponType weaponType;
        int slotIndex = 0;

        // always hide all weapons first
        this.HideAllWeaponSlots();

        // A capacity of 0 leaves every slot hidden by the call above.
        if (arsenal.TotalRocketCapacity != 0)
        {
            // handle normal weapons first
            for (int weapInd = 0; weapInd <= 2; weapInd++ )
            {
                // Walks weapon type values 0 to 2, filling slots in type order, with each type's
                // existing weapons before the ones being built.
                weaponType = (Weapon.WeaponType)weapInd;

                //// handle normal weapons
                for (int weaponIndex = 0; weaponIndex < arsenal.NumWeaponsOfType(weaponType); weaponIndex++)
                {
                    weaponSlot = rockets[slotIndex];

                    // While disarming, the last NumOfWeaponsToDebuild weapons of a type get the
                    // "debuild" sprite: with 3 weapons and 1 to debuild, index 2 passes 2 >= 3 - 1
                    // and shows "debuild", while indices 0 and 1 show "normal".
                    weaponSlot.SetSprite(
                        this.GetSpriteId(
                        weaponSlot,
                        techTree,
                        weaponType,
                        this.nationModel.CurrentState == NationState.States.disarming && weaponIndex >= arsenal.NumWeaponsOfType(weaponType) - arsenal.NumOfWeaponsToDebuild[weapInd]
                            ? "debuild"
                            : "normal"));

                    weaponSlot.GetComponent<Renderer>().enabled = true;

                    slotIndex++;
                }

                //// handle weapons being built
                if (this.nationModel.CurrentState == NationState.States.building)
                {
                    // Weapons under construction follow that type's finished ones and appear only
                    // in the building state.
                    for (int numWeapons = 0; numWeapons < arsenal.NumOfWeaponsToBuild[(int)weaponType]; numWeapons++)
                    {
                        weaponSlot = rockets[slotIndex];
                        weaponSlot.SetSprite(this.GetSpriteId(weaponSlot, techTree, weaponType, "build"));
                        weaponSlot.GetComponent<Renderer>().enabled = true;

                        slotIndex++;
                    }
                }
            }
            
            // handle empty weapon slots
            for(/*This should NOT be a problem*/;
                slotIndex < arsenal.TotalRocketCapacity && this.rockets[slotIndex] != null;
                slotIndex++)
            {
                // Slots left up to the capacity get the empty holder sprite; the loop also stops
                // at the first null entry in rockets.
                weaponSlot = this.rockets[slotIndex];
                weaponSlot.SetSprite(weaponSlot.GetSpriteIdByName("2a_missile-holder"));
                weaponSlot.GetComponent<Renderer>().enabled = true;
            }
        }
    }

    #region Private Methods

    /// <summary>
    /// Shows the weapon slot.
    /// </summary>
    private void ShowWeaponSlot(tk2dSprite slot) 
    {
        slot.GetComponent<Renderer>().enabled = true;
    }

    /// <summary>
    /// Hides the weapon slot.
    /// </summary>
    private void HideWeaponSlot(tk2dSprite slot)
    {
        slot.GetComponent<Renderer>().enabled = false;
    }

    /// <summary>
    /// Hides all weapon slots.
    /// </summary>
    private void HideAllWeaponSlots()
    {
        for (int rocketIndex = 0; rocketIndex < this.rockets.Length; rocketIndex++)
        {
            this.HideWeaponSlot(this.rockets[rocketIndex]);
        }
    }

    /// <summary>
    /// Gets the sprite by refering to hard coded sprite dictionary. Don't you want to know where this is coded...right?
    /// </summary>
    /// <returns>The sprite identifier.</returns>
    /// <param name="slot">The weapon slot.</param>
    /// <param name="techTree">Tech tree of nation.</param>
    /// <param name="weaponType">Weapontype.</param>
    /// <param name="state">Current need for sprite, e.g. Building devastator.</param>
    private int GetSpriteId(tk2dSprite slot, AI.TechTree techTree, Weapon.WeaponType weaponType, string state)
    {
        // The sprite name joins "2a_missile-", the state and a suffix picked by the type and its
        // tech-tree upgrade flag; any other type logs a warning and returns -1.
        switch (weaponType)
        {
            case Weapon.WeaponType.Cruise:
                if (techTree.Cruiseupgrade)
                    return slot.GetSpriteIdByName("2a_missile-" + state + "-m2");
                else
                    return slot.GetSpriteIdByName("2a_missile-" + state + "-small");
            case Weapon.WeaponType.IRBM:
                if (techTree.Irbmupgrade)
                    return slot.GetSpriteIdByName("2a_missile-" + state + "-m5");
                else
                    return slot.GetSpriteIdByName("2a_missile-" + state + "-m1");
            case Weapon.WeaponType.ICBM:
                if (techTree.Icbmupgrade)
                    return slot.GetSpriteIdByName("2a_missile-" + state + "-m3");
                else
                    return slot.GetSpriteIdByName("2a_missile-" + state + "-m4");
            default:
                Debug.LogWarning("this should NEVER happen");
                return -1;
        }
    }

    #endregion

    public void UpdateWeaponBarVisibility( bool visible)
    {
        NationArsenal arsenal = this.nationModel.Arsenal;
        if (arsenal != null)
        {
            // With an arsenal only the first TotalRocketCapacity slots are toggled, so slots past
            // the capacity keep their state; without one every slot is toggled.
            for (int rocketIndex = 0; rocketIndex < arsenal.TotalRocketCapacity; rocketIndex++)
            {
                this.rockets[rocketIndex].gameObject.active = visible;
                this.rockets[rocketIndex].gameObject.GetComponent<Renderer>().enabled = visible;
            }
        }
        else
        {
            foreach (var rocket in rockets)
            {
                rocket.gameObject.active = visible;
                rocket.gameObject.GetComponent<Renderer>().enabled = visible;
            }
        }
    }
    public void HideBarAndProgress()
    {
        // Rockets are hidden first, then Deactivate hides the bar and sets the mode to IDLE.
        UpdateWeaponBarVisibility(false);
        this.Deactivate();
    }
}
