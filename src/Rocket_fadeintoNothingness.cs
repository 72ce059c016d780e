using UnityEngine;

public class Rocket_fadeintoNothingness : MonoBehaviour
{
    private bool started;

    public float fadestart;

    public float fadetime;
    private float timecounter;
    private Vector3 direction;

    public Material newMaterial;
    public ParticleSystem[] exhausts;

    public AudioSource detachsound;

    public bool OverideDirection;

    public Vector3 LocalDirection;

    /// <summary>
    /// Puts the object into detach mode by choosing a world travel direction, swapping the
    /// material, stopping all exhausts and playing the optional sound; Update moves and fades only
    /// after this call.
    /// </summary>
    public void StartDetach(Vector3 thedirection, bool _keepGO = false)
    {

        keepGO = _keepGO;
        started = true;

        if (!OverideDirection)
        {
            direction = thedirection;
        }
        else
        {
            // LocalDirection is turned into world space once, here, so later rotation of the
            // object does not bend its path.
            direction = transform.TransformDirection(LocalDirection);
        }

        GetComponent<Renderer>().material = newMaterial;

        foreach (ParticleSystem p in exhausts)
        {
            p.Stop();
        }

        if (detachsound != null)
        {
            detachsound.Play();
        }
    }

    private bool keepGO;

    // Update is called once per frame
    private void Update()
    {

        if (started)
        {

            timecounter += Time.deltaTime;
            // The direction's length is the speed in units per second; it is a world direction.
            transform.Translate(direction * Time.deltaTime, Space.World);

            // Alpha drops linearly from 1 over fadetime seconds: with fadetime 2 and 0.5 s
            // elapsed, alpha is 1 - 0.5 × 0.5 = 0.75.
            GetComponent<Renderer>().material.color = new Color(GetComponent<Renderer>().material.color.r,
                GetComponent<Renderer>().material.color.g,
                GetComponent<Renderer>().material.color.b,
                1 - (1 / fadetime) * timecounter);
            // When keepGO is set, the object is kept and keeps drifting after the fade ends.
            if (timecounter > fadetime && !keepGO)
            {
                Destroy(gameObject);
            }
        }
    }
}
