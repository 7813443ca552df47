/*
 * Animates wall spikes that push out and pull back in a loop. On start and on each pooled re-init
 * through the creature's m_init, WallSpikerBehaviour gives every WallSpiker wait, in and out
 * durations read from its ranges. Each spiker then snaps to its in position and loops in a
 * coroutine.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class WallSpiker : MonoBehaviour {
	public Vector3 m_offsetVector;
	
	protected Transform m_transform;
	protected Vector3 m_outVect;
	protected Vector3 m_inVect;
	
	protected float m_waitTime;
	protected float m_inTime;
	protected float m_outTime;
	
	private void Awake(){
		useGUILayout = false;
		
		m_transform = transform;
		m_outVect = m_transform.localPosition;
		// The position placed in the editor is the out pose; adding the offset gives the in pose.
		m_inVect = m_outVect + m_offsetVector;
	}
	
	public void startAnimation(float _wait, float _in, float _out){
		
		m_waitTime = _wait;
		m_inTime = _in;
		m_outTime = _out;
		
		m_transform.localPosition = m_inVect;
		StartCoroutine("updateBurst");
	}
	
	private void OnDisable(){
		StopCoroutine("updateBurst");
	}
	
	private IEnumerator updateBurst() {
		yield return new WaitForSeconds(m_waitTime);
		while(enabled) {
			HOTween.To(m_transform, m_outTime, new TweenParms().Prop("localPosition", m_outVect).Ease(EaseType.EaseInOutCubic));
			yield return new WaitForSeconds(m_outTime + .1f);
			
			HOTween.To(m_transform, m_inTime, new TweenParms().Prop("localPosition", m_inVect).Ease(EaseType.EaseInOutCubic));
			// Example with wait 1, in 0.5 and out 0.3: the spike moves out over 0.3 s, pauses 0.4
			// s, moves in over 0.5 s, then waits 1.5 s before the next push, so it stays in for
			// about 1 s.
			yield return new WaitForSeconds(m_waitTime + m_inTime);
		}

	}
	
}

public class WallSpikerBehaviour : MonoBehaviour {
	public Transform m_spikeSpawner;
	public RangeFloatClass m_waitForNextBurst;
	public RangeFloatClass m_outTime;
	public RangeFloatClass m_inTime;
	public WallSpiker[] m_spikers;
	
	protected WallCreature m_creature;
	
	void Start(){
		OnInitFromPooling();
	}
	
	private void OnInitFromPooling() {
		getCreatureIfNotAvailable();
		for (int i = 0; i < m_spikers.Length; i++) {
			m_spikers[i].startAnimation(m_waitForNextBurst.getValue, m_inTime.getValue, m_outTime.getValue);
		}
	}
	
	private void getCreatureIfNotAvailable(){
		if (m_creature == null){
			m_creature = gameObject.GetComponent<WallCreature>();
			m_creature.m_init += OnInitFromPooling;
		}
	}
}
