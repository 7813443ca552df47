/*
 * Orbits this object around a target about the world z axis at velocity degrees per second, and
 * can switch itself off after selfDeactivateTime seconds of unpaused play.
 */
using UnityEngine;

public class RotateAround : MonoBehaviour
{
	public GameObject rotateAroundTarget;
	public float velocity;
	public bool selfDeactivate;
	public float selfDeactivateTime;

	float m_timer;

	void FixedUpdate ()
	{
		if(GameSystem.IsPaused)
			return;

		Vector3 targetPos  = rotateAroundTarget.transform.position;
		transform.RotateAround(targetPos, Vector3.forward, velocity * Time.fixedDeltaTime);

		if(selfDeactivate)
		{
			m_timer += Time.fixedDeltaTime;

			if(m_timer >= selfDeactivateTime)
			{
				m_timer = 0f;
				gameObject.SetActive(false);
			}
		}
	}
}
