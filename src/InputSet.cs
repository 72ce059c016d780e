/*
 * Declares the InControl action set that the input manager reads: one PlayerAction field per
 * command, each created and registered by name in the constructor. CreateWithDefaultBindings wraps
 * that constructor.
 */
using InControl;
using System.Xml.Serialization;
using UnityEngine;

public class InputSet : PlayerActionSet
{	
	/// <summary>
	/// Each field must be assigned in the constructor, because InputManager reads every one of them
	/// each frame and a null action there would throw.
	/// </summary>
	public PlayerAction
		Pause,
		FastForward,
		SuperWeapon0,
		SuperWeapon1,
		FirstStrike,
		Scan,
		Diplomacy,
		BuildCruise,
		BuildIRBM,
		BuildICBM,
		Debuild,
		Research,
		Expand,	//buying nations
		Attack,
		QuickDefend,
		QuickGlobeTurnLeft,
		QuickGlobeTurnRight,
		Location1,
		Location2,
		Location3,
		Location4, 
		Location5,
		Location6,
		Location7, 
		Location8,
		Location9,
		Location0,
		MultiSelect1,
		MultiSelect2,
		MultiSelect3,
		MultiSelect4,
		MultiSelect5,
		MultiSelect6,
		MultiSelect7,
		MultiSelect8,
		MultiSelect9,
		MultiSelect0,
		MultiSelectAll,
		Back,
		ZoomIn,
		ZoomOut;

	/// <summary>
	/// CreatePlayerAction creates each action and registers it with the set under the given name;
	/// InControl identifies actions by these names, so they should stay unique within the set.
	/// </summary>
	public InputSet()
	{
		Pause = CreatePlayerAction("Pause");
		FastForward = CreatePlayerAction("Fast Forward");

		SuperWeapon0 = CreatePlayerAction("Super Weapon Slot #0");
		SuperWeapon1 = CreatePlayerAction("Super Weapon Slot #1");

		FirstStrike = CreatePlayerAction("First Strike");
		Scan = CreatePlayerAction("Scan");
		Diplomacy = CreatePlayerAction("Diplomacy");

		BuildCruise = CreatePlayerAction("Build Cruise");
		BuildIRBM = CreatePlayerAction("Build IRBM");
		BuildICBM = CreatePlayerAction("Build ICBM");

		Debuild = CreatePlayerAction("Debuild");
		Research = CreatePlayerAction("Research");
		Expand = CreatePlayerAction("Expand");
		Attack = CreatePlayerAction("Attack");
		QuickDefend = CreatePlayerAction("Quick Defend");
		QuickGlobeTurnLeft = CreatePlayerAction("Quick-turn Left");
		QuickGlobeTurnRight = CreatePlayerAction("Quick-turn Right");

		ZoomIn = CreatePlayerAction("Zoom-In");
		ZoomOut = CreatePlayerAction("Zoom-Out");

		// Display numbers are shifted by one from the field names to follow the keyboard's number
		// row: Location0 is #1, Location8 is #9 and Location9 is #0. MultiSelect uses the same
		// pattern.
		Location0 = CreatePlayerAction("Location Shortcut #1");
		Location1 = CreatePlayerAction("Location Shortcut #2");
		Location2 = CreatePlayerAction("Location Shortcut #3");
		Location3 = CreatePlayerAction("Location Shortcut #4");
		Location4 = CreatePlayerAction("Location Shortcut #5");
		Location5 = CreatePlayerAction("Location Shortcut #6");
		Location6 = CreatePlayerAction("Location Shortcut #7");
		Location7 = CreatePlayerAction("Location Shortcut #8");
		Location8 = CreatePlayerAction("Location Shortcut #9");
		Location9 = CreatePlayerAction("Location Shortcut #0");

		MultiSelect0 = CreatePlayerAction("MultiSelect Shortcut #1");
		MultiSelect1 = CreatePlayerAction("MultiSelect Shortcut #2");
		MultiSelect2 = CreatePlayerAction("MultiSelect Shortcut #3");
		MultiSelect3 = CreatePlayerAction("MultiSelect Shortcut #4");
		MultiSelect4 = CreatePlayerAction("MultiSelect Shortcut #5");
		MultiSelect5 = CreatePlayerAction("MultiSelect Shortcut #6");
		MultiSelect6 = CreatePlayerAction("MultiSelect Shortcut #7");
		MultiSelect7 = CreatePlayerAction("MultiSelect Shortcut #8");
		MultiSelect8 = CreatePlayerAction("MultiSelect Shortcut #9");
		MultiSelect9 = CreatePlayerAction("MultiSelect Shortcut #0");
		MultiSelectAll = CreatePlayerAction("MultiSelect Shortcut All");

		Back = CreatePlayerAction("Back");
	}

	/// <summary>
	/// Wraps the constructor, so each call yields an independent set with its own action state.
	/// </summary>
	public static InputSet CreateWithDefaultBindings()
	{
		return new InputSet();
	}
}
