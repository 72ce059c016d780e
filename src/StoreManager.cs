using System;
using System.Collections.Generic;
using UnityEngine;

public class StoreManager : MonoBehaviour {
	public enum StoreEnum
	{
		APPLE_APP_STORE,
		GOOGLE_PLAY_STORE,
		AMAZON_STORE,
        SAMSUNG_STORE,
		OTHER,
	}

	//Current Store (user choice to select what store to use)
	public StoreEnum CurrentStore;

    //URL to your premium store
    [Header("Premium Links to Stores")]
    public List<PremiumStoreLink> PremiumLinks;

    /// <summary>
    /// Returns the URL of the first link whose StoreType matches CurrentStore.
    /// </summary>
    public string GetPremiumLink()
    {
        // Find returns null when no entry matches, so reading URL then throws
        // NullReferenceException; a null PremiumLinks throws too.
        return PremiumLinks.Find(u => u.StoreType.Equals(CurrentStore)).URL;
    }
}

/// <summary>
/// Serializable so the list can be edited in the Unity inspector.
/// </summary>
[Serializable]
public class PremiumStoreLink
{
    public StoreManager.StoreEnum StoreType;
    public string URL;
}
