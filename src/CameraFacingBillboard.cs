/*
 * Each frame, turns this object so its forward axis points opposite m_Camera's view direction,
 * keeping m_Camera's up.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour
{
	public Camera m_Camera;

	void Update()
	{
		transform.LookAt(
			transform.position + m_Camera.transform.rotation* Vector3.back, m_Camera.transform.rotation* Vector3.up);
	}
}
