/*
 * Launches a fish along its chosen angle with a speed that decays each update, and orients that
 * angle against the creature's facing direction.
 */
using UnityEngine;

public class RandomBurstAngle : SwimAngle {
    protected override void updateBehaviourFunc() {
        Vector3 posValue = m_fishCreature.m_myTransform.position;
        posValue.x += m_angleVec.x * m_ySpeed * Time.smoothDeltaTime * m_burstVelocity;
        posValue.y += m_angleVec.y * m_ySpeed * Time.smoothDeltaTime * m_burstVelocity;

        // Division by 1.01 per update, not per second, halves the burst after about 70 updates.
        m_burstVelocity /= 1.01f;

        m_fishCreature.m_myTransform.position = posValue;
    }

    protected override void UpdateAngle() {
        base.UpdateAngle();

        // Afterwards x is non-positive when FaceDirection is true and non-negative when it is
        // false.
        if (m_fishCreature.FaceDirection && m_angleVec.x > 0f || !m_fishCreature.FaceDirection && m_angleVec.x < 0f)
        {
            m_angleVec.x *= -1f;
        }
    }
}
