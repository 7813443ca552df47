/*
 * A summoned helper that spawns at the player, hunts visible creatures found near the camera power
 * container, and kills them on contact. Each Update sets a destination: the player's position plus
 * a random offset when it has no target, otherwise the target's position. A target that dies or
 * turns invisible sends it back toward the player. Velocity builds up toward that destination and
 * is capped, and the sprite turns to face its heading. On the tenth kill it explodes, killing
 * creatures around it, and deactivates itself, which frees it for SummonStreak to reuse.
 */
using UnityEngine;

public class SummonCreature : MonoBehaviour {
    const float SEARCH_AREA = 20f;
    const float WAIT_NEXT_SEARCH = 0.5f;
    const float WAIT_DISTANCE = 5f;
    const float SPEED_MUL = 4f;
    const float ANGLE_VARIANCE = -90f;
    const float ANGLE_ROTATION_VAR = 80f;
    const float MAX_MAGNITUDE =  60;
    const int MAX_KILLCOUNT = 10;

    protected Transform m_transform;
    public float speed;
    public int m_index;
    /// <summary>
    /// Kills since the last startSummon; reset there.
    /// </summary>
    protected int m_killCount;

    protected FishCreature m_target;
    protected float m_angle;
    protected Vector3 m_eulerAngle;
    protected Vector3 m_moveTo, m_moveToVel;
    protected Vector3 m_offsetPosition;

    private void Awake()
    {
        m_transform = gameObject.transform;
    }

    public void startSummon(Transform _parent, bool _isFloat)
    {
        gameObject.SetActive(true);
        m_target = null;
        m_transform.localEulerAngles = Vector3.zero;
        m_eulerAngle = m_transform.localEulerAngles;
        m_moveToVel = m_moveTo = Vector3.zero;
        m_transform.parent = _parent;
        m_transform.position = MonoSingleton<PlayerControlSystem>.Instance.m_transform.position;
        m_transform.SetLocalZ(-0.5f);
        m_killCount = 0;
        // This picks a fresh hover offset so that several summons do not stack on one point.
        relocatePosition();
    }

    // set position relative to player to set offset position
    void relocatePosition()
    {
        float angle = Random.Range(0f, 360f) * Mathf.Rad2Deg;
        float magnitude = Random.Range(1f, 4f);
        // The offset lies 1 to 4 units from the player in the XY plane.
        m_offsetPosition = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f) * magnitude;
        m_moveToVel = Vector3.zero;
    }

    private void Update()
    {
        if (GameSystem.IsPaused)
            return;

        if (m_target == null)  // no target -> return to player
        {
            m_moveTo = MonoSingleton<PlayerControlSystem>.Instance.m_transform.position + m_offsetPosition;
            searchTarget();
            // The summon takes the target's depth so the trigger can overlap it.
            if (m_target != null)
                m_transform.SetZ(m_target.m_myTransform.position.z);
        }
        else  // seek target
        {
            // target invalid or well invisible
            if (m_target.isCreatureDie || !m_target.isCreatureVisible)
            {
                m_moveTo = MonoSingleton<PlayerControlSystem>.Instance.m_transform.position + m_offsetPosition;
                m_target = null;
            }
            // seek target
            else
            {
                m_moveTo = m_target.m_myTransform.position;
            }
        }

        Vector3 _moveToDir = (m_moveTo - m_transform.position).normalized;
        // Speed acts as an acceleration: each frame adds speed * smoothDeltaTime along the
        // direction to the destination.
        m_moveToVel.x += _moveToDir.x * speed * Time.smoothDeltaTime;
        m_moveToVel.y += _moveToDir.y * speed * Time.smoothDeltaTime;
        // Speed is clamped to 60 units per frame, and the velocity is added to the position every
        // frame.
        if (m_moveToVel.magnitude > MAX_MAGNITUDE)
            m_moveToVel = m_moveToVel.normalized * MAX_MAGNITUDE;
        m_transform.position += m_moveToVel;

        m_angle = Mathf.Atan2(m_moveToVel.y, m_moveToVel.x) * Mathf.Rad2Deg;
        // The heading turns toward the movement angle minus 90 degrees, at a rate scaled by speed.
        // With a 90 degree gap, dt 0.02 and magnitude 0.1, it turns 90*0.02*80*0.1 = 14.4 degrees.
        m_eulerAngle.z += Mathf.DeltaAngle(m_eulerAngle.z, m_angle + ANGLE_VARIANCE) * Time.smoothDeltaTime * ANGLE_ROTATION_VAR * m_moveToVel.magnitude;
        m_transform.localEulerAngles = m_eulerAngle;
    }

    void searchTarget()
    {
        // The 20-unit search is centered on the camera power container, not on the summon.
        Vector3 _detectPoint = PowerSystem.Instance.m_cameraPowerContainer.position;
        Collider[] _searchResult = Physics.OverlapSphere(_detectPoint, SEARCH_AREA, 
            LayerManager.Instance.Creature | LayerManager.Instance.ObstacleCreature);

        int _index = 0;
        foreach (Collider _collider in _searchResult)
        {
            FishCollider _fc = _collider.GetComponent<FishCollider>();
            if (_fc != null && !_fc.m_fishCreature.isCreatureDie && _fc.m_fishCreature.isCreatureVisible)
            {
                _index++;
                // The count is 1-based, so m_index 1 takes the first qualifying creature. An
                // m_index of 0, or one above the number found, leaves no target, and the next
                // frame searches again.
                if (_index == m_index)
                {
                    m_target = _fc.m_fishCreature;
                    m_moveToVel = Vector3.zero;
                    return;
                }
            }
        }
        m_target = null;
    }

    private void OnTriggerEnter(Collider collider)
    {
        FishCollider _fc = collider.gameObject.GetComponent<FishCollider>();
        if (_fc != null)
        {
            // Items are passed through without being killed.
            if (_fc.m_fishCreature.m_identityObj.Identity == ObjectIdentity.ITEM)
                return;

            // Only a kill that Dead reports as successful counts, and it sends the summon back
            // toward a new offset by the player.
            if (_fc.m_fishCreature.Dead(false))
            {
                m_target = null;
                m_killCount++;
                relocatePosition();
                // Equality fires once, on exactly the tenth kill.
                if (m_killCount == MAX_KILLCOUNT)
                {
                    makeExplosion();
                    deactivateObject();
                }
            }
        }
    }

    void makeExplosion()
    {
        Singleton<EffectSystem>.Instance.CreateCreatureExplosionEffect(m_transform.position);
        // The blast radius is 5 units around the summon, on the same creature layers as the
        // search.
        Collider[] _searchResult = Physics.OverlapSphere(m_transform.position, WAIT_DISTANCE,
            LayerManager.Instance.Creature | LayerManager.Instance.ObstacleCreature);
        foreach (Collider _collider in _searchResult)
        {
            if (_collider.GetComponent<FishCollider>() == null)
                continue;
            _collider.GetComponent<FishCollider>().m_fishCreature.Dead(false); 
        }
    }

    public void deactivateObject()
    {
        // Being inactive is what marks this slot as free in SummonStreak.
        gameObject.SetActive(false);
    }
}
