/*
 * Deactivates the object m_time seconds after each time it is enabled.
 */
using UnityEngine;

public class ParticleAnimatorAutoDeactivateDuration : MonoBehaviour {

	public float m_time;
	
	void OnEnable () {
		Invoke ("disable", m_time);	
	}
	
	private void disable () {
		gameObject.SetActive (false);
	}
}
