using Evdarel.Billing;

/// <summary>
/// Which super weapons the player may choose. The game keeps no per-weapon progress; what it keeps
/// is whether the app was bought in the app (IAPBillingManager). The rule: bought, every weapon is
/// open; otherwise only the first two types, enough to fill both slots (the satellite stays locked).
/// </summary>
public class UnlockManager {
	private const int FREE_WEAPONS = 2;

	private static readonly UnlockManager instance = new UnlockManager();

	public static UnlockManager Instance {
		get { return instance; }
	}

	public bool IsSuperWeaponUnlocked(SuperWeaponTypes type) {
		if (type == SuperWeaponTypes.NONE) {
			return false;
		}
		if (IAPBillingManager.Instance != null && IAPBillingManager.Instance.IsAppUnlocked) {
			return true;
		}
		return (int)type <= FREE_WEAPONS;
	}
}
