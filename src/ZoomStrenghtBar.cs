/*
 * Redraws its bar on Menuswitcher's zoom strength event, using the base DoUpdate unchanged.
 */
using UnityEngine;

public class ZoomStrenghtBar : OptionsBar
{
    void Awake() {
        Menuswitcher.OptionsZoomStrengthUpdated += DoUpdate;
    }

    void OnDestroy() {
        Menuswitcher.OptionsZoomStrengthUpdated -= DoUpdate;
    }
}
