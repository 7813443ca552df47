/*
 * Steers a fish toward random target points scattered around its starting local position, choosing
 * a new target each time it gets close. It hooks into FishCreature's init and per-behaviour-update
 * events, so the creature drives it. Each init re-captures the home position. Subclasses extend
 * the steering step to add facing or spinning.
 */
using UnityEngine;
using System;

public class FishRandomMove : MonoBehaviour {
    public float speed = 0.08f;
    public float moveAreaRange = 120f; //the value isn't necessarily in pixel 
    public float m_maxMagnitude = 2.4f;
    public float m_minDistanceForTarget = 3f;

    protected Vector3 targetVel;
    protected Vector3 targetPos;
    protected Vector3 defaultPos; 

    protected FishCreature m_fishCreature;

    protected virtual void Start() {

        OnInitFromPooling();
    }

    /// <summary>
    /// Runs from Start and again on each FishCreature init event, resetting velocity and taking the
    /// current local position as the new centre for random targets.
    /// </summary>
    protected virtual void OnInitFromPooling()
    {
        getFishCreatureIfNotAvailable();

        targetVel = Vector3.zero;
        defaultPos = m_fishCreature.m_myTransform.localPosition;
        UpdatePos();
    }

    /// <summary>
    /// Subscribes only while the reference is still null, so repeated inits do not attach the
    /// handlers more than once.
    /// </summary>
    private void getFishCreatureIfNotAvailable() {

        if(m_fishCreature == null)
        {
            m_fishCreature = GetComponent<FishCreature>();
            m_fishCreature.m_init += OnInitFromPooling;
            m_fishCreature.m_onBehaviorUpdate += updateBehaviourFunc;

        }
    }

    /// <summary>
    /// Offsets are drawn within plus or minus moveAreaRange divided by CAMERA_ASPECT_SCALE_UNIT on
    /// x and y around defaultPos.
    /// </summary>
    private void UpdatePos() {
        float unitConst = moveAreaRange / LevelControlManager.CAMERA_ASPECT_SCALE_UNIT;
        targetPos = defaultPos + new Vector3(UnityEngine.Random.Range(-unitConst, unitConst),
                                                    UnityEngine.Random.Range(-unitConst, unitConst),
                                                                              targetVel.z);
        // Raises the target so it stays at least the sprite height above MaxLevelHeight.
        if(targetPos.y - m_fishCreature.m_spriteHeight < MonoSingleton<LevelControlManager>.Instance.MaxLevelHeight)
        {
            targetPos.y = MonoSingleton<LevelControlManager>.Instance.MaxLevelHeight + m_fishCreature.m_spriteHeight;
        }

    }

    /// <summary>
    /// Accelerates by speed along the unit direction to the target each update, so velocity builds
    /// up and overshoots before turning back.
    /// </summary>
    protected virtual void updateBehaviourFunc() {
        Vector3 toTarget = targetPos - m_fishCreature.m_myTransform.localPosition;
        toTarget.Normalize();
        targetVel += toTarget * speed;

        targetVel.z = 0f;

        m_fishCreature.m_myTransform.localPosition += targetVel * Time.smoothDeltaTime;

        // The cap is applied after this update's move, so it limits the velocity used from the
        // next update on.
        if (Vector3.Magnitude(targetVel) > m_maxMagnitude) {
            targetVel = targetVel.normalized * m_maxMagnitude;
        }

        float distanceFromTarget = Vector3.Distance(m_fishCreature.m_myTransform.localPosition, targetPos);
        
        if (distanceFromTarget < m_minDistanceForTarget) {
            UpdatePos();
        }
    }
}
