/*
 * Pulses a fish sprite's size between m_minScaleSize and 1 on each behaviour update, resizing its
 * box collider to match. The collider size read at Start serves as the base for that scaling.
 */
using UnityEngine;

public class FishScaleSwim : MonoBehaviour {
    public float m_minScaleSize = 0.5f, m_scaleRate = 0.3f;
    private float m_scaleRateValue;
    
    public BoxCollider m_boxCollider;
    
    private tk2dSprite m_mySprite;
    
    protected Vector3 colliderSize;

    void Start() {
		m_mySprite = GetComponent<tk2dSprite>();
        GetComponent<FishCreature>().m_onBehaviorUpdate += updateBehaviourFunc;
        
        colliderSize = m_boxCollider.size;
	}

    void updateBehaviourFunc() {
        Vector3 curScale = m_mySprite.scale;
        // Direction is chosen only from the x scale; y changes by the same amount.
        if (curScale.x >= 1f) {
            m_scaleRateValue = -m_scaleRate;
        }else if(curScale.x <= m_minScaleSize) {
            m_scaleRateValue = m_scaleRate;
        }

        curScale.x += m_scaleRateValue * Time.smoothDeltaTime;
        curScale.y += m_scaleRateValue * Time.smoothDeltaTime;

        m_mySprite.scale = curScale;
        
        // Example: sprite scale 0.75 with an original collider x size of 2 gives 1.5; z keeps its
        // original size.
        curScale.x *= colliderSize.x;
        curScale.y *= colliderSize.y; 
        curScale.z = colliderSize.z;
        m_boxCollider.size = curScale;
    }
}
