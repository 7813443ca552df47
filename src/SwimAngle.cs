/*
 * Makes a fish swim in bursts. A coroutine started on each pooling init waits a random interval,
 * calls the BeforeBurst hook, waits 0.3 seconds, then picks a new heading and resets the burst
 * speed. Each behaviour update moves the fish along that heading at a speed that decays on every
 * update, and eases its rotation toward the heading. Subclasses override the virtual hooks to add
 * effects around each burst.
 */
using UnityEngine;
using System.Collections;

public class SwimAngle : MonoBehaviour 
{
	public RangeFloatClass m_angleRange;
	public RangeFloatClass m_updateAngleRate;
	
	public float m_burstSpeed = 80;
	
	protected float m_angle = 35;
	protected float m_ySpeed = 4;
	protected Vector3 m_angleVec;
	protected float m_burstVelocity;
	protected float m_rotateAngle;
	
	protected FishCreature m_fishCreature;
	
	// Use this for initialization
	void Start () 
	{
		m_ySpeed = m_ySpeed / LevelControlManager.CAMERA_ASPECT_SCALE_UNIT;
		
		OnInitFromPooling();
	}
	
	void getFishCreatureIfNotAvailable()
	{
		if (m_fishCreature == null) {
			m_fishCreature = GetComponent<FishCreature>();
			m_fishCreature.m_onBehaviorUpdate += updateBehaviourFunc;
			
			m_fishCreature.m_init += OnInitFromPooling;
		}
	}
	
	void OnInitFromPooling()
	{
		getFishCreatureIfNotAvailable();
		
		StartCoroutine(UpdateIt());
	}
	
	protected virtual void updateBehaviourFunc()
	{
		Vector3 _posvec = m_fishCreature.m_myTransform.position;
		_posvec.x += m_angleVec.x * m_ySpeed * Time.smoothDeltaTime * m_burstVelocity;
		_posvec.y += m_angleVec.y * m_ySpeed * Time.smoothDeltaTime * m_burstVelocity;      					
        // Burst speed shrinks by a factor of 1.01 on each update, regardless of frame time.
        m_burstVelocity /= 1.01f;
		m_fishCreature.m_myTransform.position = _posvec;
		
		Vector3 _vec = m_fishCreature.m_myTransform.localEulerAngles;
		float faceAngle = 0;
		// Headings between 90 and 270 degrees are mirrored by subtracting 180, so a heading of 200
		// gives a tilt of 20 degrees.
		if (m_rotateAngle > 90 && m_rotateAngle < 270) {
			faceAngle = m_rotateAngle - 180;
		} else  {
			faceAngle = m_rotateAngle;
		}
		
        _vec.z += Mathf.DeltaAngle(_vec.z, faceAngle) * Time.smoothDeltaTime * 4; 
		m_fishCreature.m_myTransform.localEulerAngles = _vec;
		
		
	}
	
	protected virtual void BeforeBurst()
	{
	}
	
	protected IEnumerator UpdateIt()
	{
		while(true) 
		{
			yield return new WaitForSeconds(m_updateAngleRate.getValue);
			BeforeBurst();
			yield return new WaitForSeconds(0.3f);
			UpdateAngle();
		}
	}
	
	protected virtual void UpdateAngle() 
	{
		m_angle = m_angleRange.getValue;
        // When FaceDirection is true the heading is reversed; for example, 20 becomes 200.
        if (m_fishCreature.FaceDirection) {
            m_angle += 180;
        }
		
		m_rotateAngle = m_angle;
			           
        m_angleVec = new Vector3(Mathf.Cos(m_angle * Mathf.Deg2Rad), Mathf.Sin(m_angle * Mathf.Deg2Rad), 0);
		
		//when outside it will soon be attracted back, this will re-calc the burst angle to mke sure it will go to the lower part of the mating field
		if (!m_fishCreature.IsFishWithinBoundary())
		{
			//set the burst angle to go towards the new direction
			m_angleVec = new Vector3(Random.Range(MonoSingleton<LevelControlManager>.Instance.BoundaryLeft, MonoSingleton<LevelControlManager>.Instance.BoundaryRight), m_fishCreature.m_myTransform.position.y, m_fishCreature.m_myTransform.position.z)
			  - m_fishCreature.m_myTransform.position;
		}
		
		m_angleVec.Normalize();
		// Each new heading restores the full burst speed, which updateBehaviourFunc then decays.
		m_burstVelocity = m_burstSpeed / LevelControlManager.CAMERA_ASPECT_SCALE_UNIT;
	}
}
