/*
 * Points this object at the world origin on wake, then lets callers aim it at a point and place a
 * child arrow halfway along; game-status reset and stop do nothing.
 */
using Models;
using UnityEngine;

public class BurnSetUp : GameStatusListenerMonoBehaviour
{
    public Transform arrow;
    // Use this for initialization
    void Awake()
    {
        Vector3 target = Vector3.zero;
        transform.LookAt(target, Vector3.up);
        transform.Rotate(new Vector3(-90, 0, 0));
        transform.Rotate(new Vector3(0, -90, 0));

        SetupGameStatusListener();

    }

    public void LookToCountry(Vector3 target)
    {
        transform.LookAt(target, transform.up);
        arrow.localPosition = new Vector3(0, 1, 0);
        var distance = (transform.position - target).magnitude;
        // Starting from the fixed local position, moving along the arrow's own x axis by half the
        // distance, so a target 4 units away shifts it 2 units.
        arrow.Translate(new Vector3(distance*0.5f, 0, 0));
        

    }

    public override void HandleGameStateReset()
    {
    }

    public override void HandleGameStateStopped()
    {
    }
}
