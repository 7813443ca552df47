/*
 * Makes a pooled creature rise and sway after the player has passed above it, then stop.
 * FishCreature drives it: its m_init callback resets the state to NONE when the object is reused,
 * and m_onBehaviorUpdate runs the state machine. That machine moves from NONE to CHASE when the
 * player is more than 10 units higher, and from CHASE to COOLDOWN after 50 units of vertical
 * travel.
 */
using UnityEngine;

public class ObstacleChase : MonoBehaviour {
	
	private enum ObstacleChaseState {
		CHASE, COOLDOWN, NONE,
	}
	
	private Vector3 m_onStartChasePos;
	private float m_floatSpeedYValue;
	public RangeFloatClass m_floatSpeedY;
	private float m_shakeRateValue;
	private float m_shakeAmplitudeValue;
	protected FishCreature m_fishCreature;
	public RangeFloatClass m_shakeRate;
	public RangeFloatClass m_shakeAmplitude;
	
	private ObstacleChaseState m_obstacleChaseState;
	
	// Use this for initialization
	void Start () {
		OnInitFromPooling();
	}
	
	/*************************************
	 * Obstacle functions
	 * ************************************/
	
	private void getFishCreatureIfNotAvailable(){
		// The null check subscribes the handlers only once, so a pooled object that is reused many
		// times does not stack callbacks.
		if (m_fishCreature == null){
			m_fishCreature = GetComponent<FishCreature>();
			m_fishCreature.m_init += OnInitFromPooling;
			m_fishCreature.m_onBehaviorUpdate += updateBehaviourFunc;
		}
	}
	private void OnInitFromPooling() {
		getFishCreatureIfNotAvailable();
		
		m_shakeRateValue = m_shakeRate.getValue;
		m_shakeAmplitudeValue = m_shakeAmplitude.getValue;
		m_floatSpeedYValue = m_floatSpeedY.getValue / LevelControlManager.CAMERA_ASPECT_SCALE_UNIT;
		m_obstacleChaseState = ObstacleChaseState.NONE;
	}
	
	private void updateBehaviourFunc(){
		// While cooling down, or while the player is in NONE or SPEED_BURST mode, the creature is
		// left untouched.
		if (m_obstacleChaseState == ObstacleChaseState.COOLDOWN 
			|| MonoSingleton<PlayerControlSystem>.Instance.CurrentPlayMode == GlobalDefination.PlayerPlayMode.NONE
			|| MonoSingleton<PlayerControlSystem>.Instance.CurrentPlayMode == GlobalDefination.PlayerPlayMode.SPEED_BURST) {
			// silent process...
			
		}else if (m_obstacleChaseState == ObstacleChaseState.NONE) {
			if (MonoSingleton<PlayerControlSystem>.Instance.m_transform.position.y > m_fishCreature.m_myTransform.position.y + 10) {
				m_obstacleChaseState = ObstacleChaseState.CHASE;
				m_onStartChasePos = m_fishCreature.m_myTransform.position;
			}
		}else if (m_obstacleChaseState == ObstacleChaseState.CHASE) {
			Vector3 myPosition = m_fishCreature.m_myTransform.localPosition;
			// Horizontal sway is a sine of elapsed time times the amplitude, scaled by frame time
			// so it acts as a per-second offset.
			myPosition.x += Time.smoothDeltaTime * Mathf.Sin(Time.time * m_shakeRateValue) * m_shakeAmplitudeValue;
			myPosition.y += m_floatSpeedYValue * Time.smoothDeltaTime;
			m_fishCreature.m_myTransform.localPosition = myPosition;
			if (Mathf.Abs(m_onStartChasePos.y - m_fishCreature.m_myTransform.position.y) > 50){
				m_obstacleChaseState = ObstacleChaseState.COOLDOWN;
			}
		}
	}
}
