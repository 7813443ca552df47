using UnityEngine;

public class BasicSwimAngle : MonoBehaviour 
{
	public RangeFloatClass m_angleRange;
	
	private const float ANGLE_TURNING_SPEED = 10.0f;
	
	protected float m_angle = 35;
	
	protected FishCreature m_fishCreature;

	// Use this for initialization
	void Start () 
	{
		OnInitFromPooling();
	}
	
	void getFishCreatureIfNotAvailable()
	{
		if (m_fishCreature == null) {
			m_fishCreature = GetComponent<FishCreature>();
			m_fishCreature.m_onChangeDirection += OnChangeDirection;
			
			m_fishCreature.m_init += OnInitFromPooling;
			
			m_fishCreature.m_onBehaviorUpdate += updateBehaviourFunc;
		}
	}
	
	void OnChangeDirection(bool _faceLeft)
	{
		UpdateAngle();
	}
	
	void OnInitFromPooling()
	{
		getFishCreatureIfNotAvailable();
		
		// because fish are pooled this is needed because sometimes this angle keep changing in time
		m_fishCreature.m_myTransform.localEulerAngles = Vector3.zero;
		
		UpdateAngle();
	}
	
	// depend on their difference
	protected virtual void UpdateAngle()
	{
		//due to pooling, now the transform needs to be gotten at real time, else the y will be wrong
		if (m_fishCreature.m_myTransform.position.y > LevelControlManager.m_startPosY) {
			m_angle = m_angleRange.max;
		} 
		else if(m_fishCreature.m_myTransform.position.y < MonoSingleton<LevelControlManager>.Instance.MaxLevelHeight) {
			m_angle = m_angleRange.min;	
		}
		else {
			m_angle = m_angleRange.getValue;
		}
	}
	
	void updateBehaviourFunc()
	{
		Vector3 _updateAngle = m_fishCreature.m_myTransform.localEulerAngles;
		if( _updateAngle.z != m_angle ) {
			// Eases toward the target at ten times the remaining angle per second instead of
			// snapping.
			_updateAngle.z += Mathf.DeltaAngle(_updateAngle.z, m_angle) * Time.smoothDeltaTime * ANGLE_TURNING_SPEED;
			m_fishCreature.m_myTransform.localEulerAngles = _updateAngle;
		}
	}
}
