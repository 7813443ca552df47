/*
 * Adds a wobbling spin to the random movement. A coroutine may reverse the spin direction every
 * two seconds, while each behaviour update accelerates the spin toward that direction, within a
 * fixed cap.
 */
using UnityEngine;
using System.Collections;

public class FishRandomMoveRotation : FishRandomMove {

	public float m_rotationSpeed = 2f;
    public float m_velocityCap = 3f;

    float m_rotationVelocity;

    /// <summary>
    /// Random.Range above 0.7 flips the sign, about a 30 percent chance every two seconds; the loop
    /// stops once enabled is false at its check.
    /// </summary>
    IEnumerator UpdateRotation() {
        while (enabled) {
            if (UnityEngine.Random.Range(0f, 1f) > 0.7f) {
                m_rotationSpeed *= -1f;
            }
            yield return new WaitForSeconds(2f);
        }
    }

    protected override void OnInitFromPooling()
    {
        base.OnInitFromPooling();
        StartCoroutine(UpdateRotation());
    }

    protected override void updateBehaviourFunc() {
        base.updateBehaviourFunc();
        // Example: speed 2 and smoothDeltaTime 0.02 add 0.04 per update, reaching the default cap
        // of 3 after 75 updates.
        m_rotationVelocity += m_rotationSpeed * Time.smoothDeltaTime;

        if (m_rotationVelocity > m_velocityCap) {
            m_rotationVelocity = m_velocityCap;
        }
        else if (m_rotationVelocity < -m_velocityCap) {
            m_rotationVelocity = -m_velocityCap;
        }

        Vector3 eulerAngle = m_fishCreature.m_myTransform.localEulerAngles;
        // The velocity is added as degrees per update, not scaled by time.
        eulerAngle.z += m_rotationVelocity;
        m_fishCreature.m_myTransform.localEulerAngles = eulerAngle;
    }
}
