/*
 * Holds an ObjectIdentity set in the inspector and exposes it for reading and replacing at
 * runtime.
 */
using UnityEngine;

public class GameObjectIdentity : MonoBehaviour {
    [SerializeField]
    protected ObjectIdentity m_identity = null;
    public ObjectIdentity Identity {
        get {
            return m_identity;
        }
        set {
            m_identity = value;
        }
    }
}
