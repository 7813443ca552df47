/*
 * Fires m_onCallback every TimePerLoop seconds of fixed-step time while started and the game is
 * unpaused; SetStop halts counting without resetting the timer.
 */
using UnityEngine;

public class RepeatCoroutine : MonoBehaviour {
	
	public System.Action m_onCallback = null;
	float m_timer;
	float m_timePerLoop;
	bool m_start = false;
	
	#region Unity
	void FixedUpdate () {
		
		if(GameSystem.IsPaused) return;
		
		if(m_start) {
			// This sums the fixed step, so the timing holds at any frame rate.
			m_timer += Time.fixedDeltaTime;
			if(m_timer > m_timePerLoop) {
				m_timer = 0.0f;
                if(m_onCallback != null) {
                    m_onCallback();
                }
			}	
		}	
	}
	#endregion
	public float TimePerLoop {
		get { return m_timePerLoop; }
	}
	public void Init (float repeatRate, float delay = 0.0f) {
		m_timePerLoop = repeatRate;
		// The timer starts at rate minus delay, so with rate 2 and delay 0.5 the first call comes
		// after about 0.5 s.
		m_timer = m_timePerLoop - delay;
		SetStart();
	}
	
	public void SetStart () {
		m_start = true;
	}
	
	public void SetStop () {
		m_start = false;	
	}
}
