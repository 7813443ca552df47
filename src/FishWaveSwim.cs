/*
 * Bobs a fish up and down by adding a sine-driven offset to its local y on each behaviour update.
 */
using UnityEngine;

public class FishWaveSwim : MonoBehaviour {
    public float m_waveAmplitude = 10f;
    float m_waveAmplitudeValue;

    protected FishCreature m_fishCreature;

    void Start() {
        // The amplitude is converted to local units once at Start.
        m_waveAmplitudeValue = m_waveAmplitude / LevelControlManager.CAMERA_ASPECT_SCALE_UNIT;
               
        m_fishCreature = GetComponent<FishCreature>();
        m_fishCreature.m_onBehaviorUpdate += updateBehaviourFunc;
    }

    void updateBehaviourFunc() {
        Vector3 posValue = m_fishCreature.m_myTransform.localPosition;
        // Summed over frames, sin(2t) per second moves y between its start and roughly
        // m_waveAmplitudeValue above it, with a period of about pi seconds.
        posValue.y += Mathf.Sin(Time.time * 2f) * m_waveAmplitudeValue * Time.smoothDeltaTime;
        m_fishCreature.m_myTransform.localPosition = posValue;
    }
}
