/*
 * Places this object on a sphere around the world origin: every placement sets the rotation from
 * Euler angles, then puts the object `distance` units behind the origin along its own forward
 * axis, so it always faces the origin. LateUpdate picks the motion each frame: a timed turn
 * started by RotateTo, a steady idle spin about y, or a plain zoom-in. Each Apply also shrinks
 * `distance` from 3000 toward a floor of 300, unless the win flag holds it at 400. Init sets all
 * of this state and registers a new swipe recognizer. A finished swipe on one menu screen is
 * forwarded to the menu switcher.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Models;
using DigitalRubyShared;
public class NationRotations : GameStatusListenerMonoBehaviour
{
    private bool rotating;
    private float rotateTime;
    private float currentRotateTime;
    /// <summary>
    /// Goal of a RotateTo turn, with x kept in -180..180 so the Lerp from the normalized start
    /// takes the short way.
    /// </summary>
    private Vector3 targetRotation;
    private Vector3 startRotation;
    private Vector3 currentRotation;

    /// <summary>
    /// Distance from the origin. It starts at 3000 and Apply cuts it each call until it reaches
    /// 300.
    /// </summary>
    private float distance;
    private float zoomSpeed;
    private float rotationSpeed;
    private bool idleRotate;
    private bool trueWinRotate;
    private Menuswitcher menuswitcher;
    public SwipeGestureRecognizer swiper;
    private bool[] unlockarray;

    /// <summary>
    /// Every enable runs Init again, so a re-enabled object starts over at distance 3000 with idle
    /// spin on.
    /// </summary>
    void OnEnable()
    {
        Init();
        menuswitcher = Shell.Instance.Menuswitcher;
        SetupGameStatusListener();
    }

    void OnDisable()
    {
        swiper.Updated -= OnSwipe;
        swiper.Dispose();
        FingersScript.Instance.RemoveGesture(swiper);
        TearDownGameStatusListener();
    }

    /// <summary>
    /// The Lerp rebuilds currentRotation from start and target each frame, so idle spin added
    /// during a turn does not build up. It carries on from the target once the turn ends.
    /// </summary>
    void LateUpdate()
    {
        if (rotating == true)
        {
            // Unscaled time makes the turn run in real time whatever the timeScale.
            currentRotateTime += Time.unscaledDeltaTime;

            // The fraction is taken after the timer advances, so the last frame lands on the target.
            currentRotation = Vector3.Lerp(startRotation, targetRotation, 1f / rotateTime * currentRotateTime);

            Apply();

            if (currentRotateTime >= rotateTime)
            {
                rotating = false;
                currentRotateTime = 0;
            }
        }
        else if (distance > 300 && !idleRotate)
        {
            Apply();
        }

        if (idleRotate)
        {
            // The y += writes to the field itself. At the default -3 per second, a 60 fps frame
            // takes 0.05 degrees off yaw.
            currentRotation = new Vector3(currentRotation.x, currentRotation.y += Time.unscaledDeltaTime * rotationSpeed, currentRotation.z);
            Apply();
        }
    }


    /// <summary>
    /// Registers a new swiper with FingersScript each time, so the previous one must be removed
    /// first, as HandleGameStateReset does.
    /// </summary>
    private void Init()
    {
        rotating = false;
        rotateTime = 0;
        currentRotateTime = 0;
        targetRotation = new Vector3(0, 0, 0);
        startRotation = new Vector3(0, 0, 0);
        currentRotation = new Vector3(0, 0, 0);
        distance = 3000;
        zoomSpeed = 3f;
        rotationSpeed = -3f;
        idleRotate = true;
        trueWinRotate = false;

        swiper = new SwipeGestureRecognizer();
        swiper.Direction = SwipeGestureRecognizerDirection.Any;
        swiper.DirectionThreshold = 1.0f; // allow a swipe to start even if it is not within 1 unit of on the path
        swiper.Updated += OnSwipe;
        FingersScript.Instance.AddGesture(swiper);
        unlockarray = new bool[11];
    }

    /// <summary>
    /// Rotation is set before position so that transform.forward is already the new heading.
    /// </summary>
    private void Apply()
    {
        float rotationY = currentRotation.y;
        float rotationX = currentRotation.x;
        transform.rotation = Quaternion.Euler(rotationX, rotationY, 0f);
        transform.position = Vector3.zero - distance * transform.forward;

        if (!trueWinRotate)
        {
            if (distance > 300)
            {
                // The zoom uses scaled deltaTime, unlike the turns, so it stops when timeScale is
                // 0. At speed 3 and 1/60 s this is 1.5 units per frame, about 30 seconds from 3000
                // to 300.
                distance -= zoomSpeed * Time.deltaTime * 30;
            }
            else if (distance < 300)
            {
                distance = 300;
                transform.position = Vector3.zero - distance * transform.forward;
            }
        }
        else
        {
            // The object was already placed with the old distance, so 400 only takes effect on the
            // next Apply.
            distance = 400;
        }
    }

    private void OnSwipe(GestureRecognizer gesture, ICollection<GestureTouch> touches)
    {
        SwipeGestureRecognizer swipe = gesture as SwipeGestureRecognizer;

        if (swipe.State == GestureRecognizerState.Began)
        {
            Debug.Log("Swipe began!");
        }
        else if (swipe.State == GestureRecognizerState.Executing)
        {
            Debug.Log("Swipe executing!");
        }
        else
        {
            // Began and Executing only log. Any other state acts only when it is Ended and the
            // current menu is Select_1d.
            if (swipe.State == GestureRecognizerState.Ended && menuswitcher != null && menuswitcher.currentMenu == Menuswitcher.MainMenus.Select_1d)
            {
                if (swipe.EndDirection == SwipeGestureRecognizerDirection.Left || swipe.EndDirection == SwipeGestureRecognizerDirection.Down)
                {
                    menuswitcher.Do_SwipeR();
                }
                else if (swipe.EndDirection == SwipeGestureRecognizerDirection.Right || swipe.EndDirection == SwipeGestureRecognizerDirection.Up)
                {
                    menuswitcher.Do_SwipeL();
                }
            }
        }
    }

    /// <summary>
    /// Sets the target angles for the named alliance and starts a turn that lasts `duration`
    /// seconds of real time. It returns the alliance that matched, or USA with the target unchanged
    /// if no case matched.
    /// </summary>
    public UsedAlliances.AllianceName RotateTo(UsedAlliances.AllianceName desiredalliance, float duration)
    {
        UsedAlliances.AllianceName rotalliance = UsedAlliances.AllianceName.USA;
        switch (desiredalliance)
        {
            case UsedAlliances.AllianceName.USA:
                {
                    targetRotation = new Vector3(36.8f, 8.3f, 0);
                    rotalliance = UsedAlliances.AllianceName.USA;
                    break;
                }
            case UsedAlliances.AllianceName.Brasil:
                {
                    // 348.8 - 360 = -11.8, which puts the pitch in the signed range the start is
                    // brought into.
                    targetRotation = new Vector3(348.8f - 360, 323, 0);
                    rotalliance = UsedAlliances.AllianceName.Brasil;
                    break;
                }
            case UsedAlliances.AllianceName.WesternEurope:
                {
                    targetRotation = new Vector3(42.6f, 269f, 0);
                    rotalliance = UsedAlliances.AllianceName.WesternEurope;
                    break;
                }
            case UsedAlliances.AllianceName.SouthAfrica:
                {
                    targetRotation = new Vector3(334.8f - 360, 248.2f, 0);
                    rotalliance = UsedAlliances.AllianceName.SouthAfrica;
                    break;
                }
            case UsedAlliances.AllianceName.Russia:
                {
                    targetRotation = new Vector3(55f, 207.8f, 0);
                    rotalliance = UsedAlliances.AllianceName.Russia;
                    break;
                }
            case UsedAlliances.AllianceName.IndiaPakistan:
                {
                    targetRotation = new Vector3(19.2f, 194.6f, 0);
                    rotalliance = UsedAlliances.AllianceName.IndiaPakistan;
                    break;
                }
            case UsedAlliances.AllianceName.China:
                {
                    targetRotation = new Vector3(32.2f, 168.6f, 0);
                    rotalliance = UsedAlliances.AllianceName.China;
                    break;
                }
            case UsedAlliances.AllianceName.NorthKorea:
                {
                    targetRotation = new Vector3(37.2f, 145.6f, 0);
                    rotalliance = UsedAlliances.AllianceName.NorthKorea;
                    break;
                }
            case UsedAlliances.AllianceName.Australia:
                {
                    targetRotation = new Vector3(333.6f - 360, 137.6f, 0);
                    rotalliance = UsedAlliances.AllianceName.Australia;
                    break;
                }
            case UsedAlliances.AllianceName.Israel:
                {
                    targetRotation = new Vector3(33.9f, 235.7f, 0);
                    rotalliance = UsedAlliances.AllianceName.Israel;
                    break;
                }
            case UsedAlliances.AllianceName.Iran:
                {
                    targetRotation = new Vector3(32.2f, 217.5f, 0);
                    rotalliance = UsedAlliances.AllianceName.Iran;
                    break;
                }
            case UsedAlliances.AllianceName.Kazakhstan:
                {
                    targetRotation = new Vector3(45.2f, 200.5f, 0);
                    rotalliance = UsedAlliances.AllianceName.Kazakhstan;
                    break;
                }
        }

        // A duration of 0 still works: the first frame's fraction is infinite, and Lerp clamps it
        // to 1, so the turn ends on the target at once.
        rotateTime = duration;
        currentRotateTime = 0;

        // localEulerAngles gives values in 0..360, so a pitch of 350 becomes -10 to match the
        // signed targets.
        startRotation = transform.localEulerAngles;
        if (startRotation.x > 180)
        {
            startRotation = new Vector3(startRotation.x - 360, startRotation.y, startRotation.z);
        }
        // Unwraps yaw so the gap is at most 180. For example, a start of 350 and a USA target of
        // 8.3 differ by 341.7, so the start becomes -10 and the turn covers 18.3 degrees instead
        // of 341.7.
        if (startRotation.y - targetRotation.y > 180)
        {
            startRotation = new Vector3(startRotation.x, startRotation.y - 360, startRotation.z);
        }
        if (startRotation.y - targetRotation.y < -180)
        {
            startRotation = new Vector3(startRotation.x, startRotation.y + 360, startRotation.z);
        }

        rotating = true;

        return rotalliance;
    }

    public void SetZoomSpeed(float zoomSpeed)
    {
        this.zoomSpeed = zoomSpeed;
    }

    /// <summary>
    /// Idle spin continues from whatever yaw the object currently has.
    /// </summary>
    public void SetIdleRotate(bool idleRotate)
    {
        this.idleRotate = idleRotate;
    }

    public void SetTrueWinRotate(bool trueWinRotate)
    {
        // Apply reads this flag, and setting it fixes the distance at 400 instead of zooming.
        this.trueWinRotate = trueWinRotate;
    }

    public override void HandleGameStateReset()
    {
        // Init makes a new swiper; the old one leaves first so that a swipe is not handled twice.
        swiper.Updated -= OnSwipe;
        FingersScript.Instance.RemoveGesture(swiper);
        Init();
    }
}
