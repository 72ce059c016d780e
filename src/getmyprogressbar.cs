/*
 * An empty component, marked to also run in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode] 

public class getmyprogressbar : MonoBehaviour {


}
