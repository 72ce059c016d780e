/*
 * Unity component that moves a satellite around a planet and paints the surface while firing.
 * Under polar orbit, Start aims two hinges from the target nation and the alliance emblem. Update
 * then grows the satellite in from afar over two seconds, swaps its pod for a detaching piece, and
 * turns both hinges in proportion to horizontalRotationSpeed and elapsed time. In the fire state,
 * set through SwitchAnimationState, it writes paint at fixed intervals through the texture writer
 * found in Start. GetPositionInSeconds predicts a future position by replaying the same hinge
 * formulas on a throwaway transform chain.
 */
using UnityEngine;

public class SattelitePath : MonoBehaviour
{

    #region variables
    [SerializeField]
    private bool usePolarOrbit = true; //wether or not the sat should follow a circular path (polarOrbit) to escape into a pole or just rotate 

    public float swayRotationMaximum = 45f;  //defines the max. travel distance of the Sat in circular x-Axis orbit around the planet (aka like a hair pendule)
    public float swayPolarAdjustment = 15;  //the height the Sat flies into the orbit
    public float swayRotationDamper = 0.05f; //the time it takes for a sat to fly around the planet

    public float cosAdjuster = 0.75f; //how much the Sat will wobble along the X axis

    public float horizontalRotationSpeed = 2f; //how fast the Sat will orbit the planet in the y-Axis
    /// <summary>
    /// Under polar orbit, InitializePosition overwrites this, so any inspector value is replaced.
    /// </summary>
    public int inverter = 1; //wether the orientation of the sat wil be -1 or 1
    private bool useswayMovement;
    #endregion

    #region MassShootVariables
    #region genericVariables
    /// <summary>
    /// Elapsed seconds; the intro and the hinge angles are computed from it rather than stepped per
    /// frame, so setting it jumps the satellite along its path.
    /// </summary>
    public float currentTime;
    #endregion


    #endregion

    #region TargetVariables
    public Transform MyABHinge;
    public Transform myHinge;
    public float timeTillArrival;
    public NationView targetNation;
    public AllianceView shootingAlliance;
    /// <summary>
    /// Local angles captured at setup; Update adds the time-based offsets to these, not to the
    /// current angles.
    /// </summary>
    private Vector3 startPositionHinge;
    private Vector3 startPositionABHinge;

    public Vector3 targetNationEuler;
    public Vector3 myAllianceEuler;
    #endregion

    #region PrefabSetup
    public GameObject theSatelite;
    public Transform theEarth;
    #endregion
    #region RendererVars
    LookUpTextureColor colorcaster;
    WriteTextureColor colorwriter;
    #endregion

    #region visualBullshit
    public GameObject particleCharger;
    public GameObject particleFire;
    public GameObject particleReady;
    public Animator satAnimator;

    /// <summary>
    /// True only in state 3, and it gates painting.
    /// </summary>
    private bool firing;
    /// <summary>
    /// Guards the one-time step at the end of the intro.
    /// </summary>
    private bool startfinished;
    #endregion

    /// <summary>
    /// Seconds since the last paint, reset to 0 after each one.
    /// </summary>
    public float painttime;
    public int paintsize = 5;
    /// <summary>
    /// Divided by horizontalRotationSpeed in Update; for example, 0.4 at speed 2 paints every 0.2
    /// s.
    /// </summary>
    public float paintIntervall = 0.4f;
    private float introanimatime = 2f;
    #region Start and Update

    // Use this for initialization
    void Start()
    {
        // Under polar orbit this reads the nation's transform and the alliance's
        // legacyAllianceEmblem, so both must be assigned before Start runs.
        InitializePosition(targetNation, shootingAlliance);

        // Replaces any inspector value; FindGameObjectWithTag returns null when no object carries
        // the tag, and .transform then throws.
        theEarth = GameObject.FindGameObjectWithTag("fng").transform;

        colorcaster = GameObject.FindObjectOfType<LookUpTextureColor>();
        // The WriteTextureColor must sit on the same object as the first LookUpTextureColor found,
        // since PaintAtPosition writes through it.
        colorwriter = colorcaster.GetComponent<WriteTextureColor>();

    }

    // Update is called once per frame
    void Update()
    {
        if (useswayMovement)
        {
            #region Sway
            currentTime += Time.deltaTime;
            Vector3 swayPosition = new Vector3(
                swayRotationMaximum * Mathf.Sin(currentTime * swayRotationDamper) + swayPolarAdjustment, //z
                horizontalRotationSpeed * currentTime + horizontalRotationSpeed * cosAdjuster * Mathf.Cos((currentTime * 2f + Mathf.PI / 2) * swayRotationDamper), 
                0); //x

            myHinge.localEulerAngles = swayPosition + startPositionHinge;
            #endregion
        }

        if (usePolarOrbit)
        {

            #region startup
            // Both timers advance only under polar orbit; with it off, this block neither animates
            // nor paints.
            currentTime += Time.deltaTime;
            painttime += Time.deltaTime;
            //introduction of Satelite into Orbit (scale from distange planet)
            if (currentTime < introanimatime)
            {
                // The lerp factor is currentTime / introanimatime; at 1 s of 2, local z is 54.5
                // and scale 0.505, reaching 62 and 1 at 2 s.
                theSatelite.transform.localPosition = new Vector3(theSatelite.transform.localPosition.x, theSatelite.transform.localPosition.y, Mathf.Lerp(47f, 62f, (1 / introanimatime) * currentTime));
                theSatelite.transform.localScale = new Vector3(Mathf.Lerp(.01f, 1f, (1 / introanimatime) * currentTime), Mathf.Lerp(.01f, 1f, (1 / introanimatime) * currentTime), Mathf.Lerp(.01f, 1f, (1 / introanimatime) * currentTime));

            }
            else
            {
                if (!startfinished)
                {
                    startfinished = true;
                    // Snaps to the exact end values, since the last intro frame stops short of
                    // factor 1.
                    theSatelite.transform.localPosition = new Vector3(theSatelite.transform.localPosition.x, theSatelite.transform.localPosition.y, 62);
                    theSatelite.transform.localScale = new Vector3(1, 1, 1);
                    thePod.SetActive(false);
                    GameObject theSatPart = Instantiate(theDetach, thePod.transform.position, thePod.transform.rotation);
                    // Its first argument is minus the pod's world position times 0.01, a vector
                    // pointing toward the world origin.
                    theSatPart.GetComponent<Rocket_fadeintoNothingness>().StartDetach(-thePod.transform.position * 0.01f, false);
                    // Ends the intro in idle: ready particles on, sail closed, not firing.
                    SwitchAnimationState(2);
                }
            }



            // The interval shrinks as speed grows, so paints fall every paintIntervall degrees of
            // MyABHinge turn; at speed 2 that is every 0.2 s, or 0.4°.
            if (painttime > (paintIntervall / horizontalRotationSpeed) && firing)
            {
                PaintAtPosition();
                painttime = 0;
            }


            // Rebuilt from the start angles each frame rather than incremented; speed 2 at 10 s
            // turns myHinge 2° about z and MyABHinge 20° about x, signed by inverter.
            myHinge.localEulerAngles = new Vector3(startPositionHinge.x, startPositionHinge.y, startPositionHinge.z + horizontalRotationSpeed * 0.1f * currentTime);
            MyABHinge.localEulerAngles = new Vector3(startPositionABHinge.x + horizontalRotationSpeed * currentTime * inverter, startPositionABHinge.y, startPositionABHinge.z);
            #endregion

        }
        #region inputTest
        //set animationtriggers 
        if (Input.GetKeyDown(KeyCode.A))
        {
            // These keys sit outside the orbit checks, so A, S and D switch to charge, idle and
            // fire in any mode.
            SwitchAnimationState(1);
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
            SwitchAnimationState(2);
        }
        if (Input.GetKeyDown(KeyCode.D))
        {
            SwitchAnimationState(3);
        }
        #endregion
    }

    #endregion

    #region Functions

    public Vector3 GetPositionInSeconds(float inSeconds)
    {
        // The dummies start as scene roots, so copying a hinge's local angles sets their world
        // rotation; the assignments after parenting then set the real local angles.
        GameObject dummyHinge = new GameObject();
        dummyHinge.transform.position = myHinge.transform.position;
        dummyHinge.transform.localEulerAngles = myHinge.transform.localEulerAngles;
        dummyHinge.name = "DummyHinge";

        GameObject dummyABHinge = new GameObject();
        dummyABHinge.transform.position = MyABHinge.transform.position;
        dummyABHinge.transform.localEulerAngles = MyABHinge.transform.localEulerAngles;
        dummyABHinge.name = "DummyABHinge";

        GameObject dummySat = new GameObject();
        dummySat.transform.position = theSatelite.transform.position;
        dummySat.transform.localEulerAngles = theSatelite.transform.localEulerAngles;
        dummySat.name = "DummySat";

        // Assigning parent keeps each dummy's world pose, chaining the satellite under ABHinge
        // under the hinge.
        dummyABHinge.transform.parent = dummyHinge.transform;
        dummySat.transform.parent = dummyABHinge.transform;
        // The offset is copied in local terms, so the distance from the hinge matches the real
        // one, including the intro's current z.
        dummySat.transform.localPosition = theSatelite.transform.localPosition;

        // Uses the same rates as Update, added to the current angles, so the result is inSeconds
        // ahead of now; speed 2 and 5 s add 1° about z and 10° about x times inverter.
        dummyHinge.transform.localEulerAngles =
          new Vector3(myHinge.transform.localEulerAngles.x,
              myHinge.transform.localEulerAngles.y,
              myHinge.transform.localEulerAngles.z + horizontalRotationSpeed * 0.1f * inSeconds);
        dummyABHinge.transform.localEulerAngles = new Vector3(MyABHinge.transform.localEulerAngles.x + horizontalRotationSpeed * inSeconds * inverter,
                  MyABHinge.transform.localEulerAngles.y,
                  MyABHinge.transform.localEulerAngles.z);

        // The dummy chain is only needed for this position; destroying the hinge takes its children.
        Vector3 position = dummySat.transform.position;
        Destroy(dummyHinge);
        return position;
    }

    public float GetSecondsTillDestination(Vector3 destination)
    {
        return 1;
    }
    public void SwitchAnimationState(int state)
    {
        // Each call first clears all three effects, so state 0 or any unlisted number leaves
        // everything off and keeps firing and the sail as they were.
        particleCharger.SetActive(false);
        particleFire.SetActive(false);
        particleReady.SetActive(false);

        switch (state)
        {
            case 0:
                break;
            case 1:
                //charge
                particleCharger.SetActive(true);
                firing = false;
                satAnimator.SetBool("OpenSail", true);
                break;
            case 2:
                //idle
                particleReady.SetActive(true);
                firing = false;
                satAnimator.SetBool("OpenSail", false);
                break;
            case 3:
                //fire
                particleFire.SetActive(true);
                // Only this state lets Update paint.
                firing = true;
                satAnimator.SetBool("OpenSail", false);
                break;
        }

    }
    /// <summary>
    /// Hidden once the intro ends, when a theDetach copy is spawned at its pose.
    /// </summary>
    public GameObject thePod;
    public GameObject theDetach;
    private void PaintAtPosition()
    {
        // A temporary transform at the satellite's pose is turned toward the planet and moved one
        // unit back along its own forward axis, which is away from the planet; paint is written
        // there with size paintsize.
        GameObject go = new GameObject();
        go.transform.position = theSatelite.transform.position;
        go.transform.rotation = theSatelite.transform.rotation;
        go.transform.LookAt(theEarth);
        go.transform.Translate(new Vector3(0f, 0, -1f));
        colorwriter.WriteAnVariableArea(go.transform.position, paintsize);
        Destroy(go);

    }

    private void InitializePosition(NationView theNation, AllianceView theAlliance)
    {

        if (useswayMovement)
        {
            Transform myEmblem = theAlliance.legacyAllianceEmblem.transform;
            Transform theTarget = theNation.transform;



            GameObject emblemRotater = new GameObject();
            emblemRotater.transform.position = Vector3.zero;
            emblemRotater.transform.LookAt(myEmblem.position, Vector3.up);
            emblemRotater.name = "EmblemRotater";

            GameObject nationRotater = new GameObject();
            nationRotater.transform.position = Vector3.zero;
            nationRotater.transform.LookAt(theTarget.position, Vector3.up);
            nationRotater.name = "NationRotater";

            targetNationEuler = nationRotater.transform.eulerAngles;
            myAllianceEuler = emblemRotater.transform.eulerAngles;
            Destroy(nationRotater);
            Destroy(emblemRotater);

            if (targetNationEuler.x > 90)
            {
                targetNationEuler = new Vector3(targetNationEuler.x - 360, targetNationEuler.y, targetNationEuler.z);
            }

            if (myAllianceEuler.x > 90)
            {
                myAllianceEuler = new Vector3(myAllianceEuler.x - 360, myAllianceEuler.y, myAllianceEuler.z);
            }

            startPositionHinge = targetNationEuler;
            swayPolarAdjustment = -(targetNationEuler.x / 3);


        }
        if (usePolarOrbit)
        {
            Transform myEmblem = theAlliance.legacyAllianceEmblem.transform;
            Transform theTarget = theNation.transform;



            GameObject emblemRotater = new GameObject();
            emblemRotater.transform.position = Vector3.zero;
            emblemRotater.transform.LookAt(myEmblem.position, Vector3.up);
            emblemRotater.name = "EmblemRotater";

            GameObject nationRotater = new GameObject();
            nationRotater.transform.position = Vector3.zero;
            nationRotater.transform.LookAt(theTarget.position, Vector3.up);
            nationRotater.name = "NationRotater";



            // Aimed from the origin at the nation, with the emblem direction as up; its world
            // rotation is given to myHinge.
            GameObject hingeTester = new GameObject();
            hingeTester.transform.position = Vector3.zero;
            hingeTester.transform.LookAt(theTarget.position,myEmblem.position);
            hingeTester.name = "Tester";

            myHinge.eulerAngles = hingeTester.transform.eulerAngles;
            // Captured as local angles because Update writes localEulerAngles.
            startPositionHinge = myHinge.localEulerAngles;


            // With target and up swapped, the tester now aims at the emblem, with the nation as
            // up, for MyABHinge.
            hingeTester.transform.LookAt(myEmblem.position, theTarget.position);

            // Its local angles are read only after myHinge has been rotated.
            MyABHinge.eulerAngles = hingeTester.transform.eulerAngles;
            startPositionABHinge = MyABHinge.localEulerAngles;


            targetNationEuler = nationRotater.transform.eulerAngles;
            myAllianceEuler = emblemRotater.transform.eulerAngles;
            Destroy(nationRotater);
            Destroy(emblemRotater);
            Destroy(hingeTester);

            // Sets the turn direction: -1 when the emblem's position is closer in angle to the
            // hinge's +right axis than to -right, otherwise 1, including a tie.
            if (Vector3.Angle(myHinge.right, myEmblem.position) < Vector3.Angle(-myHinge.right, myEmblem.position))
            {
                inverter = -1;
            }
            else
            {
                inverter = 1;
            }


        }
    }
    #endregion

}
