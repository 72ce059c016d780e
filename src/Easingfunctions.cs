/*
 * Static easing curves in (t, b, c, d) form map elapsed time t of duration d to a value that
 * starts at b and changes by c; the component holds no state.
 */
using UnityEngine;

public class Easingfunctions : MonoBehaviour
{
    #region Public Methods

    public static float ExpoEaseInOut(float t, float b, float c, float d)
    {
        if (t == 0)
        {
            return b;
        }

        if (t == d)
        {
            return b + c;
        }

        // t is rescaled so the midpoint d/2 gives 1: values below it ease in, and --t folds the
        // second half back into 0..1 to ease out.
        if ((t = t / (d / 2)) < 1)
        {
            return c / 2 * Mathf.Pow(2, 10 * (t - 1)) + b;
        }

        return c / 2 * (-Mathf.Pow(2, -10 * --t) + 2) + b;
    }

    public static float QuadEaseInOut(float t, float b, float c, float d)
    {
        if ((t = t / (d / 2)) < 1)
        {
            return c / 2 * t * t + b;
        }

        return -c / 2 * ((--t) * (t - 2) - 1) + b;
    }

    public static float Linear(float t, float b, float c, float d)
    {
        return (c * t) / d + b;
    }

    private void Start()
    {
    }

    #endregion Public Methods
}
