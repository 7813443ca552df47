/*
 * Spins the object about its local forward axis at velocity degrees per second, timed with real
 * time so it keeps turning when the time scale changes.
 */
using UnityEngine;

public class SelfRotate : MonoBehaviour {		
	// the rotation velocity
	public float velocity;
	
	protected Transform m_transform;
	float m_lastTime;
	
	#region Unity
	void Start () {

		useGUILayout = false;

		
		m_lastTime = Time.realtimeSinceStartup;
		
		m_transform = transform;
	}
	
	void Update () {
		
		
		float deltaTime = Time.realtimeSinceStartup - m_lastTime;
		m_lastTime = Time.realtimeSinceStartup;
		m_transform.Rotate(Vector3.forward, velocity * deltaTime);
		
	}
	#endregion
}
