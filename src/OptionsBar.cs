/*
 * Draws a segmented level bar from the children of barsHolder, whose child count is the maximum
 * value.
 */
using UnityEngine;

public class OptionsBar : MonoBehaviour
{
    public int maxValue {
        get { return barsHolder.childCount; }
    }
    public Transform barsHolder;

    public virtual void DoUpdate(int value) {
        // All segments reuse the first child's color, so value 3 of 5 gives three opaque and two
        // at 0.25 alpha.
        Color childBarColor = barsHolder.GetChild(0).GetComponent<tk2dSprite>().color;

        for (int i=0; i<barsHolder.childCount; i++) {
            if (i < value) {
                childBarColor.a = 1;
            } else {
                childBarColor.a = 0.25f;
            }
            barsHolder.GetChild(i).GetComponent<tk2dSprite>().color = childBarColor;
        }
    }
}
