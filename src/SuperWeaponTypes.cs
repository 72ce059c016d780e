/// <summary>
/// The super weapons an alliance can hold in its two slots (PlayerSelection.ChosenWeapons, the tech
/// tree's SuperWeapons). NONE marks an empty slot. STEALTHBOMBER, INFILTRATORS and SATELLITE are
/// reusable: they come home after a use or are destroyed (SuperWeaponManagerModel).
/// </summary>
public enum SuperWeaponTypes {
	NONE,
	STEALTHBOMBER,
	INFILTRATORS,
	SATELLITE
}
