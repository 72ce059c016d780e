/*
 * Redraws the inherited bar whenever Menuswitcher raises its sound effects volume event,
 * subscribing in Awake and unsubscribing in OnDestroy.
 */
using UnityEngine;

public class SfxVolumeBar : OptionsBar
{
    void Awake() {
        Menuswitcher.OptionsSfxVolUpdated += DoUpdate;
    }

    void OnDestroy() {
        Menuswitcher.OptionsSfxVolUpdated -= DoUpdate;
    }

    public override void DoUpdate(int value) {
        Debug.Log("Update SFX");
        base.DoUpdate(value);
    }
}
