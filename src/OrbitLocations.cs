/*
 * Turns InputManager events into moves of the TBOrbitMod camera on the same object. Ten slot keys
 * each hold a saved pose: a short press recalls it, while holding for TimeToSetLocation seconds
 * stores the orbit's current pitch, yaw and distance and flashes a localized notice. Zoom keys
 * step through ZoomLevels, and quick-turn keys shift yaw by a fixed step. Handlers are attached in
 * Awake and detached in OnDestroy, and every slot shares the single press timer and saved flag.
 */
using Localization;
using UnityEngine;

public class OrbitLocations : MonoBehaviour
{
    /// <summary>
    /// Preset orbit distances; zoom out moves toward the last index, zoom in toward index 0, and
    /// Awake starts at the last entry.
    /// </summary>
    public float[] ZoomLevels;
    /// <summary>
    /// Index into ZoomLevels, clamped by nextZoom and previousZoom to stay within the array.
    /// </summary>
    private int currentZoomLevel;
    /// <summary>
    /// Set by the first instance to run Awake; later instances leave it unchanged.
    /// </summary>
    public static OrbitLocations Instance;
    /// <summary>
    /// Unscaled seconds the current slot key has been held, reset to 0 on every release.
    /// </summary>
    private float currentTime;
    private TBOrbitMod orbit;
    public tk2dTextMesh savedInfo;
    /// <summary>
    /// True once the current hold has stored its slot, so the save and its notice happen once per
    /// hold; cleared on release.
    /// </summary>
    private bool saved;
    private PlayerView playerView;
    /// <summary>
    /// Saved poses for the slot keys; a distance of 0, as in a never-saved struct, marks an empty
    /// slot that Released will not move to.
    /// </summary>
    public OrbitLocationData Location1;
    public OrbitLocationData Location2;
    public OrbitLocationData Location3;
    public OrbitLocationData Location4;
    public OrbitLocationData Location5;
    public OrbitLocationData Location6;
    public OrbitLocationData Location7;
    public OrbitLocationData Location8;
    public OrbitLocationData Location9;
    public OrbitLocationData Location0;
    /// <summary>
    /// Hold duration in seconds that separates a recall press from a save.
    /// </summary>
    public float TimeToSetLocation = 1f;

    // Use this for initialization
    private void Start()
    {
        this.playerView = FindObjectOfType<PlayerView>();
    }

    /// <summary>
    /// Coroutine that types message into mesh one character per step with a trailing '#' as a
    /// cursor, shows the full text without it, then clears the mesh after two seconds; mesh falls
    /// back to savedInfo. For "Hi" it shows "#", "H#", then "Hi".
    /// </summary>
    public System.Collections.IEnumerator ShowInfo(string message, tk2dTextMesh mesh = null, float timestep = 0.02f)
    {
        if (mesh == null)
        {
            mesh = savedInfo;
        }

        int shownchars = 0;
        while (shownchars <= message.Length)
        {
            var s = string.Empty;
            if (shownchars < message.Length)
            {
                s = message.Substring(0, shownchars) + "#";
            }
            else
            {
                s = message.Substring(0, shownchars);
            }
            mesh.text = s;
            mesh.Commit();
            // WaitForSeconds counts scaled time, so multiplying by timeScale keeps each step near
            // timestep real seconds; at timeScale 0.5 it waits 0.01 scaled, which is 0.02 real
            // seconds.
            yield return new WaitForSeconds(timestep * Time.timeScale);

            shownchars++;
        }
        yield return new WaitForSeconds(2f);
        mesh.text = string.Empty;
        mesh.CheckOverset();
    }

    public void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        this.orbit = GetComponent<TBOrbitMod>();
        RegisterLocationInputs();
        RegisterZoomInputs();
        // Only the index is set here; the orbit distance is not changed until a zoom key is
        // pressed.
        currentZoomLevel = ZoomLevels.Length - 1;
    }

    public void OnDestroy()
    {
        UnregisterLocationInputs();
        UnregisterZoomInputs();
    }

    /// <summary>
    /// Writes the slot's pose into the orbit's Ideal targets with smoothMotion on, rather than into
    /// its current pitch, yaw and distance.
    /// </summary>
    private void GoToLocation(OrbitLocationData loc)
    {
        this.orbit.smoothMotion = true;
        this.orbit.IdealPitch = loc.pitch;
        this.orbit.IdealYaw = loc.yaw;
        this.orbit.IdealDistance = loc.distance;
    }

    public void RotateTo(Vector3 targetPos)
    {
        this.orbit.smoothMotion = true;
        var outOrbit = 0f;
        var yaw = 0f;
        var pitch = 0f;

        // The angles come back in radians; yaw is converted to degrees, shifted by 90 and negated,
        // so a yaw of 0 rad gives IdealYaw -90 and π/2 gives -180.
        Utils.Helpers.VectorHelper.CartesianToSpherical(targetPos, out outOrbit, out yaw, out pitch);

        this.orbit.IdealYaw = ((yaw*Mathf.Rad2Deg)+90f)*-1f;
        this.orbit.IdealPitch = pitch*Mathf.Rad2Deg;
    }

    /// <summary>
    /// Recalls only when the key came up before the hold threshold and the slot has a non-zero
    /// distance, so releasing after a save, or on an empty slot, moves nothing. Resetting the timer
    /// and flag readies the shared state for the next key.
    /// </summary>
    private void Released(ref OrbitLocationData loc)
    {
        if (currentTime < TimeToSetLocation && loc.distance != 0f)
        {
            GoToLocation(loc);
        }
        saved = false;
        currentTime = 0f;
    }

    /// <summary>
    /// Runs for each positive input event while a key is down, summing unscaled delta time so holds
    /// still count when timeScale is 0. The first event after the sum reaches TimeToSetLocation
    /// stores the orbit's current pose, not its Ideal targets; loc is by ref so the new struct
    /// replaces the LocationN field itself. With a threshold of 1 and 0.02 s deltas, about 50
    /// events pass before the save.
    /// </summary>
    private void Pressing(ref OrbitLocationData loc)
    {
        if (currentTime < TimeToSetLocation)
        {
            currentTime += Time.unscaledDeltaTime;
        }
        else if (!saved)
        {
            saved = true;
            loc = new OrbitLocationData();
            loc.yaw = this.orbit.yaw;
            loc.distance = this.orbit.distance;
            loc.pitch = this.orbit.pitch;
            StartCoroutine(ShowInfo(LocalizationManager.getLocalizedString("FLASH_LOC_SAVED", "---"), savedInfo));
        }
    }

    private void RegisterZoomInputs()
    {
        InputManager.OnZoomIn += onZoomIn;
        InputManager.OnZoomOut += onZoomOut;
    }

    /// <summary>
    /// InputManager's events are static, so without this removal they would keep invoking handlers
    /// on this component after it is destroyed.
    /// </summary>
    private void UnregisterZoomInputs()
    {
        InputManager.OnZoomIn -= onZoomIn;
        InputManager.OnZoomOut -= onZoomOut;
    }

    private void RegisterLocationInputs()
    {
        InputManager.OnLocation1 += onLocation1;
        InputManager.OnLocation2 += onLocation2;
        InputManager.OnLocation3 += onLocation3;
        InputManager.OnLocation4 += onLocation4;
        InputManager.OnLocation5 += onLocation5;
        InputManager.OnLocation6 += onLocation6;
        InputManager.OnLocation7 += onLocation7;
        InputManager.OnLocation8 += onLocation8;
        InputManager.OnLocation9 += onLocation9;
        InputManager.OnLocation0 += onLocation0;

        InputManager.OnQuickGlobeTurnLeft += onQuickGlobeTurnLeft;
        InputManager.OnQuickGlobeTurnRight += onQuickGlobeTurnRight;
    }

    /// <summary>
    /// Mirrors RegisterLocationInputs handler for handler; any handler left out here would stay
    /// attached after destruction.
    /// </summary>
    private void UnregisterLocationInputs()
    {
        InputManager.OnLocation1 -= onLocation1;
        InputManager.OnLocation2 -= onLocation2;
        InputManager.OnLocation3 -= onLocation3;
        InputManager.OnLocation4 -= onLocation4;
        InputManager.OnLocation5 -= onLocation5;
        InputManager.OnLocation6 -= onLocation6;
        InputManager.OnLocation7 -= onLocation7;
        InputManager.OnLocation8 -= onLocation8;
        InputManager.OnLocation9 -= onLocation9;
        InputManager.OnLocation0 -= onLocation0;

        InputManager.OnQuickGlobeTurnLeft -= onQuickGlobeTurnLeft;
        InputManager.OnQuickGlobeTurnRight -= onQuickGlobeTurnRight;
    }

    private void onQuickGlobeTurnLeft(object sender, EventArgs<bool> e)
    {
        // Acts only on a true value and ignores false ones.
        if (!e.Value)
        {
            return;
        }

        var globeAngle = this.orbit.yaw;

        // The step is based on orbit.yaw at the moment of the press, not on IdealYaw, so repeated
        // presses during a smooth turn do not stack on the pending target.
        globeAngle += 92f;

        this.orbit.smoothMotion = true;
        this.orbit.IdealYaw = globeAngle;
    }

    private void onQuickGlobeTurnRight(object sender, EventArgs<bool> e)
    {
        if (!e.Value)
        {
            return;
        }

        var globeAngle = this.orbit.yaw;

        // Mirror of the left turn with the sign flipped.
        globeAngle -= 92f;

        this.orbit.smoothMotion = true;
        this.orbit.IdealYaw = globeAngle;
    }

    /// <summary>
    /// Positive values mean the key is held and run the hold timer; zero or negative values count
    /// as release. Every onLocationN handler follows this pattern for its own field.
    /// </summary>
    private void onLocation1(object sender, EventArgs<float> e)
    {
        if (e.Value > 0f)
        {
            Pressing(ref Location1);
        }
        else
        {
            Released(ref Location1);
        }
    }

    private void onLocation2(object sender, EventArgs<float> e)
    {
        if (e.Value > 0f)
        {
            this.Pressing(ref this.Location2);
        }
        else
        {
            this.Released(ref this.Location2);
        }
    }

    private void onLocation3(object sender, EventArgs<float> e)
    {
        if (e.Value > 0f)
        {
            this.Pressing(ref this.Location3);
        }
        else
        {
            this.Released(ref this.Location3);
        }
    }

    private void onLocation4(object sender, EventArgs<float> e)
    {
        if (e.Value > 0f)
        {
            this.Pressing(ref this.Location4);
        }
        else
        {
            this.Released(ref this.Location4);
        }
    }

    private void onLocation5(object sender, EventArgs<float> e)
    {
        if (e.Value > 0f)
        {
            this.Pressing(ref this.Location5);
        }
        else
        {
            this.Released(ref this.Location5);
        }
    }

    private void onLocation6(object sender, EventArgs<float> e)
    {
        if (e.Value > 0f)
        {
            this.Pressing(ref this.Location6);
        }
        else
        {
            this.Released(ref this.Location6);
        }
    }

    private void onLocation7(object sender, EventArgs<float> e)
    {
        if (e.Value > 0f)
        {
            this.Pressing(ref this.Location7);
        }
        else
        {
            this.Released(ref this.Location7);
        }
    }

    private void onLocation8(object sender, EventArgs<float> e)
    {
        if (e.Value > 0f)
        {
            this.Pressing(ref this.Location8);
        }
        else
        {
            this.Released(ref this.Location8);
        }
    }

    private void onLocation9(object sender, EventArgs<float> e)
    {
        if (e.Value > 0f)
        {
            this.Pressing(ref this.Location9);
        }
        else
        {
            this.Released(ref this.Location9);
        }
    }

    private void onLocation0(object sender, EventArgs<float> e)
    {
        if (e.Value > 0f)
        {
            this.Pressing(ref this.Location0);
        }
        else
        {
            this.Released(ref this.Location0);
        }
    }

    /// <summary>
    /// Moves one step toward the end of ZoomLevels and clamps at the last index, so with three
    /// levels at index 2 further presses keep distance ZoomLevels[2].
    /// </summary>
    private void nextZoom()
    {
        ++currentZoomLevel;
        if (currentZoomLevel >= ZoomLevels.Length)
        {
            currentZoomLevel = ZoomLevels.Length - 1;
        }
        this.orbit.idealDistance = ZoomLevels[currentZoomLevel];
    }

    /// <summary>
    /// Moves one step toward index 0 and clamps there, so extra presses repeat ZoomLevels[0].
    /// </summary>
    private void previousZoom()
    {
        --currentZoomLevel;
        if (currentZoomLevel < 0)
        {
            currentZoomLevel = 0;
        }
        this.orbit.idealDistance = ZoomLevels[currentZoomLevel];
    }

    private void onZoomIn(object sender, EventArgs<bool> e)
    {
        // Zoom in steps to a lower ZoomLevels index; acts only on a true value.
        if (e.Value)
        {
            previousZoom();
        }
    }

    private void onZoomOut(object sender, EventArgs<bool> e)
    {
        if (e.Value)
        {
            nextZoom();
        }
    }

    /// <summary>
    /// Value type, so changes must be written back through ref or assignment; a default instance
    /// has every field 0, which Released treats as empty through distance.
    /// </summary>
    public struct OrbitLocationData
    {
        public float distance;
        public float yaw;
        public float pitch;
    }
}
