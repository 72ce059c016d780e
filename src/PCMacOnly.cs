/*
 * Deactivates its own GameObject in Awake and again on every OnEnable, so any enabling is
 * immediately undone.
 */
using UnityEngine;

public class PCMacOnly : MonoBehaviour
{
    #region Private Methods

    private void DisableMenuItem()
    {
        this.gameObject.SetActive(false);
    }

    private void Awake()
    {
        this.DisableMenuItem();
    }

    private void OnEnable()
    {
        this.DisableMenuItem();
    }

    #endregion Private Methods
}
