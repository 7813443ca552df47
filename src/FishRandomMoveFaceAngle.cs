/*
 * Adds gradual z-rotation to the random movement so the fish turns toward its current target.
 */
using UnityEngine;

public class FishRandomMoveFaceAngle : FishRandomMove {

    protected override void updateBehaviourFunc() {
        base.updateBehaviourFunc();

        Vector3 vecSubtract = targetPos - m_fishCreature.m_myTransform.localPosition;
        // Example: a target straight above gives 90 degrees; with FaceDirection true that becomes
        // -90, and from z at 0 with smoothDeltaTime 0.02 the turn is -90 * 0.02 * 4 = -7.2
        // degrees.
        float fixedAngle = Mathf.Atan2(vecSubtract.y, vecSubtract.x) * Mathf.Rad2Deg;

        Vector3 facingAngle = m_fishCreature.m_myTransform.localEulerAngles;

        if (m_fishCreature.FaceDirection) 
         {
            fixedAngle -= 180f;
        } 
         else
        {
            fixedAngle += 180f;
        }

        // DeltaAngle takes the shortest signed difference, so the turn never goes the long way
        // round.
        facingAngle.z += Mathf.DeltaAngle(facingAngle.z, fixedAngle) * Time.smoothDeltaTime * 4f;
               
        m_fishCreature.m_myTransform.localEulerAngles = facingAngle;
    }
}
