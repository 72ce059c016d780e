/*
 * At Start, reads the premium flag from the app type file and hides the GameObject in premium
 * mode, showing it otherwise; InvertLogic swaps the two cases.
 */
using UnityEngine;

public class PremiumLinkController : MonoBehaviour
{
    #region Public Fields

    [Tooltip("If true, Gameobject gets activated when Game is in Premium Mode.")]
    public bool InvertLogic;

    #endregion Public Fields

    #region Private Fields

    private bool _isPremium;

    #endregion Private Fields

    #region Private Methods

    private void Start()
    {
        this._isPremium = CydaNix.Util.AppType.ReadTypeFile().IsPremium;
        if (this.InvertLogic)
        {
            // After this flip the flag means "hide": with InvertLogic on and premium true it
            // becomes false, so the object is activated.
            this._isPremium = !this._isPremium;
        }

        if (this._isPremium)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(true);
        }
    }

    #endregion Private Methods
}
