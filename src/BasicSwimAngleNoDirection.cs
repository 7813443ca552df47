/*
 * Moves a fish along a fixed slant, subscribing once in Awake to the FishCreature's
 * direction-change and per-frame behaviour callbacks. Each direction change picks a new angle from
 * the fish's height and a new speed, and every behaviour update adds the stored direction vector
 * times speed and frame time to the position.
 */
using UnityEngine;

public class BasicSwimAngleNoDirection : MonoBehaviour 
{
	public RangeFloatClass m_angleRange;
	public RangeFloatClass m_speedRange;
	
	protected float m_angle = 35;
	protected float m_ySpeed = 4;
	
	protected Vector3 m_angleVec;
	
	protected FishCreature m_fishCreature;

	void Awake () 
	{
		getFishCreatureIfNotAvailable();
	}

	void getFishCreatureIfNotAvailable()
	{
		if (m_fishCreature == null) {
			m_fishCreature = GetComponent<FishCreature>();
			m_fishCreature.m_onChangeDirection += OnChangeDirection;
			
			m_fishCreature.m_onBehaviorUpdate += updateBehaviourFunc;
		}
	}
	
	void UpdateSpeed()
	{
		m_ySpeed = m_speedRange.getValue / LevelControlManager.CAMERA_ASPECT_SCALE_UNIT;
	}
	
	void OnChangeDirection(bool _faceLeft)
	{
		UpdateAngle();
		UpdateSpeed();
	}
	
	void OnInitFromPooling()
	{
		getFishCreatureIfNotAvailable();
	}
	
	void UpdateAngle()
	{
		if (m_fishCreature.m_myTransform.position.y > LevelControlManager.m_startPosY) {
			m_angle = m_angleRange.max;
		} 
		else if(m_fishCreature.m_myTransform.position.y < MonoSingleton<LevelControlManager>.Instance.MaxLevelHeight) {
			m_angle = m_angleRange.min;	
		}
		else {
			m_angle = m_angleRange.getValue;
		}
        
		// The x sign is forced negative when FaceDirection is true and positive otherwise, and the
		// y sign is flipped against the angle's sign, so an angle of 30 gives y of -0.5.
		m_angleVec = new Vector3(Mathf.Cos(Mathf.Deg2Rad * m_angle), Mathf.Sin(Mathf.Deg2Rad * m_angle), 0);
		if ((m_fishCreature.FaceDirection && m_angleVec.x > 0) || (!m_fishCreature.FaceDirection && m_angleVec.x < 0)) {
			m_angleVec.x *= -1;
		}
		if (m_angle > 0 && m_angleVec.y > 0 || m_angle < 0 && m_angleVec.y < 0) {
			m_angleVec.y *= -1;
		}
	}
	
	void updateBehaviourFunc()
	{
		m_fishCreature.m_myTransform.position += m_angleVec * m_ySpeed * Time.smoothDeltaTime;
	}
}
