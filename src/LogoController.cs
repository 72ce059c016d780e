/*
 * Shows and hides a logo held in the first child object and plays its Animation. The first
 * instance to wake becomes Instance, and later ones leave it unchanged. Hiding stops and rewinds
 * the animation, and ShowLogo can move every clip state to its end before calling Play.
 */
using UnityEngine;

public class LogoController : Models.GameStatusListenerMonoBehaviour {
    #region Singleton

    public static LogoController Instance;

    #endregion

    private Animation anim;
    private GameObject container;

    // Use this for initialization
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        anim = GetComponent<Animation>();
        container = transform.GetChild(0).gameObject;
    }

    public void HideLogo()
    {
        if (container.activeSelf)
        {
            anim.Stop();
            anim.Rewind();
            container.SetActive(false);
        }
    }

    public void ShowLogo(bool fastForwardAnim = false)
    {
        if (!container.activeSelf)
        {
            container.SetActive(true);
        }

        if (fastForwardAnim)
        {
            anim.Stop();
            foreach (AnimationState item in anim)
            {
                item.normalizedTime = 1.0f;
            }
        }

        anim.Play();
    }
}
