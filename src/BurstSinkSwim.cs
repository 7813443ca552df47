/*
 * Runs a sink-then-burst cycle. The fish drifts down until it falls below the height it had at
 * pooling init. A coroutine then squashes the sprite, picks an upward direction and, after 0.4
 * seconds, applies full burst speed. The fish glides up with decaying speed until it rises
 * m_diffBurstToGo above that line, then sinks again as its scale tweens back. Scale and rotation
 * are reset on init and whenever the behaviour is suspended.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class BurstSinkSwim : MonoBehaviour 
{
	private tk2dSprite m_mySprite;
	
	// behavior
	public float m_sinkVelocity = 5;
	public float m_burstVelocity = 5;
	private float m_burstAcc;
	private Vector3 m_burstTo;
	private float m_lowerLine;
	
	// at which level of the player view spot
	public float m_diffBurstToGo;
	private float m_burstToGo;
	
	// burst or sink?
	private enum BurstSinkState { BURST, SINK }
	private BurstSinkState state = BurstSinkState.SINK;
	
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
			m_fishCreature.m_init += OnInitFromPooling;
			
			m_fishCreature.m_onBehaviorUpdate += updateBehaviourFunc;
		}
	}
	
	void OnInitFromPooling()
	{
		getFishCreatureIfNotAvailable();
		
		// this script work with the scale, so we have to reset it when it is ininitiated
		m_fishCreature.m_mySprite.scale = Vector3.one;
		m_fishCreature.m_myTransform.localEulerAngles = Vector3.zero;
		
		// do custom reset
		m_burstTo = Vector3.zero;
		// The init height becomes the lower line: dropping below it starts a burst, and this line
		// plus m_diffBurstToGo is the height where sinking resumes.
		m_lowerLine = m_fishCreature.m_myTransform.localPosition.y;
		
		state = BurstSinkState.SINK;
		
		// The state was just set to SINK, so this call starts nothing; bursts are started from
		// updateBehaviourFunc.
		UpdateBurst();
	}
	
	void UpdateBurst()
	{
		switch (state) {
		case BurstSinkState.SINK:
			break;
		case BurstSinkState.BURST:
			StartCoroutine(UpdateAnimation());
			break;			
		}
	}

	//for radom burst, the radom part was being used twice, will make the angle be too random
     float GetBurstToAngle()
	{
		// Returns 45 to 60 degrees or 120 to 135 degrees with equal odds; for example, a draw of
		// 10 gives 50 or 130.
		float angle = Random.Range(0f, 15f);
		if (Random.Range(0f, 1f) > 0.5f) {
			angle = 60 - angle;
		}
		else {
			angle = 120 + angle;
		}
		
		return angle;
	}
	
	IEnumerator UpdateAnimation()
	{
		if (!m_fishCreature.m_stopBehaviour) {
			HOTween.To(m_fishCreature.m_mySprite, 0.2f, new TweenParms().Prop("scale", new Vector3(1.2f, 0.7f, 1)));
			
			// Randomly mating angle
			float angle = GetBurstToAngle();
			
			m_burstTo = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0);
			// Outside the boundary the side is no longer random: a local x below 1 picks 45 to 60
			// degrees, otherwise 120 to 135.
			if (!m_fishCreature.IsFishWithinBoundary())
			{
				//set the burst angle to go towards the new direction
				 angle = Random.Range(0f, 15f);
				if (m_fishCreature.m_myTransform.localPosition.x < 1) {
					angle = 60 - angle;
				}
				else {
					angle = 120 + angle;
				}
				
				m_burstTo = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0);
			}
			
			m_burstTo.Normalize();
		}
		
		// Full speed is set only after this pause, which gives the 0.2 second squash time to play;
		// until then the BURST update moves the fish at its leftover m_burstAcc, which never falls
		// below 0.05.
		yield return new WaitForSeconds(0.4f);
		
		if (!m_fishCreature.m_stopBehaviour) {
			m_burstAcc = m_burstVelocity;
			HOTween.To(m_fishCreature.m_mySprite, 0.3f, new TweenParms().Prop("scale", new Vector3(0.7f, 1.2f, 1)));
		}
	}
	
	void updateBehaviourFunc()
	{
		// The behaviour is suspended and scale and rotation are snapped back when the fish is
		// stopped, or when it is more than half a screen above the player in FLOAT mode.
		if((MonoSingleton<PlayerControlSystem>.Instance.CurrentPlayMode == GlobalDefination.PlayerPlayMode.FLOAT && 
		   m_fishCreature.m_myTransform.position.y - MonoSingleton<PlayerControlSystem>.Instance.m_transform.position.y > MonoSingleton<ScreenManager>.Instance.HalfHeight) || 
		   m_fishCreature.m_stopBehaviour) 
		{
			if (m_fishCreature.m_mySprite.scale != Vector3.one) {
				m_fishCreature.m_mySprite.scale = Vector3.one;
			}
			if (m_fishCreature.m_myTransform.localEulerAngles != Vector3.zero) {
				m_fishCreature.m_myTransform.localEulerAngles = Vector3.zero;
			}
			return;
		}
		
		m_burstToGo = m_diffBurstToGo + m_lowerLine;
		
		Vector3 _posvec = m_fishCreature.m_myTransform.localPosition;
		Vector3 _vec = m_fishCreature.m_myTransform.localEulerAngles; 
		
		switch (state) {
		case BurstSinkState.BURST:
			// Speed shrinks by a factor of 1.03 on each update, with a floor of 0.05, and the step
			// is not scaled by frame time.
			m_burstAcc /= 1.03f;
			m_burstAcc = Mathf.Max(0.05f, m_burstAcc);
			_posvec.x += m_burstTo.x * m_burstAcc;
			_posvec.y += m_burstTo.y * m_burstAcc;
			
			// calculate the z for rotating
			float burstAngle = (Mathf.Atan2(m_burstTo.y, m_burstTo.x) * Mathf.Rad2Deg);
			// Subtracting 90 maps a straight-up burst of 90 degrees to zero rotation; a 60 degree
			// burst gives -30, and z eases part of the way toward it on each update.
			float faceAngle = burstAngle - 90;
			
			_vec.z += Mathf.DeltaAngle(_vec.z, faceAngle) * Time.smoothDeltaTime * 4; 
			break;
		case BurstSinkState.SINK:
			_posvec.y -= m_sinkVelocity * Time.smoothDeltaTime;
			_vec.z += Mathf.DeltaAngle(_vec.z, 0) * Time.smoothDeltaTime * 2; 
			break;
		}
		
		_posvec.z = 0;
		m_fishCreature.m_myTransform.localPosition = _posvec;
		m_fishCreature.m_myTransform.localEulerAngles = _vec;
		
		// The coroutine starts once per crossing, because this check is skipped while the fish is
		// already bursting.
		if (state != BurstSinkState.BURST && _posvec.y < m_lowerLine) {
			state = BurstSinkState.BURST;
			UpdateBurst();
		}
		// Once above m_burstToGo the fish sinks again, and its stretched scale tweens back to one
		// over 0.3 seconds.
		if (state != BurstSinkState.SINK && _posvec.y > m_burstToGo) {
			state = BurstSinkState.SINK;
			HOTween.To(m_fishCreature.m_mySprite, 0.3f, new TweenParms().Prop("scale", Vector3.one));
		}
		
	}
}
