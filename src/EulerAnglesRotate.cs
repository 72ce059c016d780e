/*
 * Spins the object around its Y axis at speed degrees per second, in local or world space.
 */
using UnityEngine;

public class EulerAnglesRotate : MonoBehaviour {
    public int speed = 1;
    public bool local = true;
    void Update () {
        if (local) {
            transform.localEulerAngles += new Vector3(0, this.speed * Time.deltaTime, 0);
        } else {
            transform.eulerAngles += new Vector3(0, this.speed * Time.deltaTime, 0);
        }
        
    }
}
