/*
 * Redraws the inherited bar whenever Menuswitcher raises its music volume event, subscribing in
 * Awake and unsubscribing in OnDestroy.
 */
using UnityEngine;

public class MusicVolumeBar : OptionsBar
{
    void Awake() {
        Menuswitcher.OptionsMusicVolUpdated += DoUpdate;
    }

    void OnDestroy() {
        Menuswitcher.OptionsMusicVolUpdated -= DoUpdate;
    }

    public override void DoUpdate(int value) {
        Debug.Log("Update Music");
        base.DoUpdate(value);
    }
}
