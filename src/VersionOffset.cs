/*
 * Once at startup, shifts this object's local position by one of two inspector-set offsets, picked
 * by whether the app type file reports premium.
 */
using UnityEngine;
using CydaNix.Util;

public class VersionOffset : MonoBehaviour 
{
    public Vector3 PremiumOffset;
    public Vector3 FreeOffset;
    bool _isPremium = false;

    private void Start()
    {
        _isPremium = AppType.ReadTypeFile().IsPremium;
        if(_isPremium)
        {
            // The offset is added to the position set in the scene rather than replacing it.
            transform.localPosition += PremiumOffset;
        }
        else
        {
            transform.localPosition += FreeOffset;
        }
    }
}
