/*
 * Finds the FishCreature on the parent object during Awake and exposes it read-only.
 */
using UnityEngine;

public class FishCollider : MonoBehaviour {
    public FishCreature m_fishCreature { get; private set; }

    private void Awake() {
        useGUILayout = false;
        m_fishCreature = transform.parent.gameObject.GetComponent<FishCreature>();
    }
}
