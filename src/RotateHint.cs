/*
 * Rocks a sprite by flipping its z rotation between -15 and +15 degrees.
 */
using UnityEngine;

public class RotateHint : MonoBehaviour 
{
	private float m_timer;
	private float m_updateRate = 0.5f;
	public tk2dBaseSprite m_sprite;
	private float m_rotAngle = 15f;
	private bool m_tiltLeft;
	
	void Start () 
	{
		m_timer = m_updateRate;
		m_tiltLeft = false;
	}
	
	void Update () 
	{
		// The timer advances a fixed 0.02 per frame rather than by delta time, so a flip comes
		// about every 26 frames whatever the frame rate. Because Start presets the timer, the
		// first frame flips at once.
		m_timer += 0.02f;
		if ( m_timer > m_updateRate)
		{
			Vector3 rot = Vector3.zero;
			if ( m_tiltLeft)
			{
				rot.z = m_rotAngle;
			}
			else
			{
				rot.z = -(m_rotAngle);
			}
		
			m_sprite.transform.localEulerAngles = rot;
			m_tiltLeft = !m_tiltLeft;
			m_timer = 0f;			
		}
		
		
	}
}
