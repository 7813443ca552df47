/*
 * Deactivates this object when it enters the camera bullet boundary trigger.
 */
using UnityEngine;

public class BulletNoOffsetScreen : MonoBehaviour {
	
	void OnTriggerEnter(Collider collider)
	{
		if(collider.gameObject.tag == CameraCollider.m_cameraBulletBoundary)
		{
			gameObject.SetActive(false);
			return;
		}
	}
}
