/*
 * A homing projectile. It first drifts from its spawn point toward a random heading, upward in
 * float mode and downward otherwise, then chases a fish found near the player. init resets state
 * and stores the owner's callback. startShoot activates the bullet with an index and a two-second
 * lifetime. deactivateObject shows an explosion, hides the object and calls back.
 */
using UnityEngine;
using System.Collections;

public class SideWinderBullet : BulletBase {
    public delegate void onDeactivated(SideWinderBullet bullet);

	private const float SEARCH_AREA = 15.0f;
	private const float WAIT_NEXT_SEARCH = 0.5f;
	private const float LIFE_TIME = 2.0f;
	private const float WAIT_DISTANCE = 5.0f;
	private const float SPEED_MUL = 4;
	
	private const float ANGLE_VARIANCE = -90.0f;
	private const float ANGLE_ROTATION_VAR = 80;

    private const int MAX_CHECK_TARGET = 2;

    private const float MAX_MAGNITUDE = 0.8f;
    
	/// <summary>
	/// Counts target acquisitions; going past MAX_CHECK_TARGET ends the bullet.
	/// </summary>
	protected int m_checkTargetCount;
    protected bool m_floatMode;
	protected FishCreature m_target;
	/// <summary>
	/// Position in search order of the fish this bullet takes, so bullets given different indices
	/// pick different fish.
	/// </summary>
	protected int m_indexOf;
	protected float m_angle;
	protected Vector3 m_eulerAngle;
	protected bool m_startFollow;
	protected float m_timer;
	protected Vector3 m_moveTo;
	protected Vector3 m_moveToVel;

    protected onDeactivated m_done;


    public void init(bool _floatMode, onDeactivated _onDeactivated)
    {
        if (this.m_transform == null)
            this.m_transform = this.gameObject.transform;

        this.m_floatMode = _floatMode;
        this.m_target = null;
        this.m_startFollow = false;
        this.m_transform.localEulerAngles = Vector3.zero;
        this.m_eulerAngle = this.m_transform.localEulerAngles;
        this.m_transform.localPosition = Vector3.zero;
        this.m_moveToVel = this.m_moveTo = Vector3.zero;
        this.m_checkTargetCount = 0;
        this.m_done = _onDeactivated;
    }

	public void startShoot(int _index)
	{
		this.gameObject.SetActive(true);
		this.m_indexOf = _index;
		this.Invoke("deactivateObject", LIFE_TIME);
		StartCoroutine(this.UpdateAngle());
	}

    protected override void deactivateObject()
    {
        if (this.IsInvoking("deactivateObject"))
            this.CancelInvoke("deactivateObject");
        
        this.m_startFollow = false;
        Singleton<EffectSystem>.Instance.CreateRocketExplosionEffect(this.m_transform.position);
        this.gameObject.SetActive(false);
        this.m_done(this);
    }

	/// <summary>
	/// Each start resets to the drift phase. The loop picks a new random heading every three
	/// seconds and stops once Update sets m_startFollow, which happens after half a second of
	/// drift.
	/// </summary>
	private IEnumerator UpdateAngle()
	{
        m_startFollow = false;
        m_timer = 0;

        while (true)
        {
            if (m_floatMode)
                m_angle = Random.Range(70f, 110f);
            else
                m_angle = Random.Range(250f, 290f);

            m_moveTo = new Vector3(Mathf.Cos(m_angle * Mathf.Deg2Rad), Mathf.Sin(m_angle * Mathf.Deg2Rad), 0) * WAIT_DISTANCE;

            if (m_startFollow)
                break;
            yield return new WaitForSeconds(WAIT_NEXT_SEARCH * 6);
        }
	}

	/// <summary>
	/// The override has an empty body, so the base FixedUpdate logic does not run and all motion
	/// happens in Update.
	/// </summary>
	protected override void FixedUpdate()
	{
		
	}

    void Update()
    {
        if (GameSystem.IsPaused)
            return;

        if (this.m_startFollow)
        {
            // A missing target, or one more than a screen height away, triggers a new search.
            // After more than two acquisitions the bullet is deactivated.
            if (this.m_target == null || Vector3.Distance(this.m_transform.position, this.m_target.m_myTransform.position) > MonoSingleton<ScreenManager>.Instance.Height)
            {
                searchTarget();
            if (this.m_checkTargetCount > MAX_CHECK_TARGET)
                this.deactivateObject();

                if (this.m_target != null)
                {
                    this.m_transform.SetZ(this.m_target.m_myTransform.position.z);
                    // StartCoroutine is called only while the object is active, because Unity
                    // won't start coroutines on an inactive object.
                    if (Vector3.Distance(this.m_transform.position, this.m_target.m_myTransform.position) > MonoSingleton<ScreenManager>.Instance.Height && this.gameObject.activeSelf)
						StartCoroutine(this.UpdateAngle());
                }
                else
                {
                    if (this.gameObject.activeSelf)
						StartCoroutine(this.UpdateAngle());
                }
            }
            else
            {
                Vector3 _direction = this.m_target.m_myTransform.position - this.m_transform.position;
                this.m_angle = Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg;
                this.m_transform.position = Vector3.MoveTowards(this.m_transform.position, this.m_target.m_myTransform.position,
                    speed * Time.smoothDeltaTime * SPEED_MUL);
            }
        }
        else
        {
            // Steering adds to the velocity the gap between the heading and the current direction
            // from spawn, capped at MAX_MAGNITUDE per frame.
            Vector3 _direction = this.m_moveTo.normalized - this.m_transform.localPosition.normalized;
            m_moveToVel.x += _direction.x * speed * Time.smoothDeltaTime;
            m_moveToVel.y += _direction.y * speed * Time.smoothDeltaTime;
            if (m_moveToVel.magnitude > MAX_MAGNITUDE)
                m_moveToVel = m_moveToVel.normalized * MAX_MAGNITUDE;
                
            m_timer += Time.smoothDeltaTime;
            if (m_timer > WAIT_NEXT_SEARCH)
            {
                m_timer = 0;
                m_startFollow = true;                
            }
            this.m_transform.localPosition += m_moveToVel;
            m_angle = Mathf.Atan2(m_moveToVel.y, m_moveToVel.x) * Mathf.Rad2Deg;
        }
        // The z rotation eases toward the heading minus 90 degrees, scaled by the drift velocity,
        // which does not change while chasing. With 30 degrees off, a 0.02-second frame and
        // magnitude 0.5, the turn is 30 × 0.02 × 80 × 0.5 = 24 degrees.
        m_eulerAngle.z += Mathf.DeltaAngle(m_eulerAngle.z, m_angle+ANGLE_VARIANCE) * Time.smoothDeltaTime * ANGLE_ROTATION_VAR * m_moveToVel.magnitude;
        this.m_transform.localEulerAngles = m_eulerAngle;
    }

	private void searchTarget()
	{
		//Get position of player
		Vector3 playerPosition = MonoSingleton<PlayerControlSystem>.Instance.m_transform.position;

        // The search sphere has radius 15 and sits 22.5 units above the player in float mode, or
        // below otherwise.
        if (this.m_floatMode)
            playerPosition.y += SEARCH_AREA * 1.5f;
        else
            playerPosition.y -= SEARCH_AREA * 1.5f;
		
		//Find all fish collider around the area
		Collider[] cols = Physics.OverlapSphere(playerPosition, SEARCH_AREA, (int)Singleton<LayerManager>.Instance.Creature);
		
		int _count = -1;
		foreach(Collider col in cols)
		{
			//Find FishCollider
			FishCollider _targetFC = col.GetComponent<FishCollider>();
			if(_targetFC != null)
			{
				_count++;
				// Skips the earlier fish colliders: with index 2, the first two are passed over
				// and the third becomes the target. If fewer exist, the target is null.
				if(_count < this.m_indexOf)
					continue;
				this.m_target = _targetFC.m_fishCreature;
                this.m_checkTargetCount++;
				return;
			}
		}
		this.m_target = null;
	}
}
