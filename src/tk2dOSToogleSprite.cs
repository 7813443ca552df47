/*
 * On Start, sets m_sprite to the sprite named m_androidName, doing nothing when the sprite or that
 * name is missing.
 */
using UnityEngine;

public class tk2dOSToogleSprite : MonoBehaviour {

    public tk2dSprite m_sprite;
    public string m_defaultName;
    public string m_iosName;
    public string m_androidName;

    void Start() {
        if (m_sprite == null) {
            return;
        }
        if (string.IsNullOrEmpty(m_androidName)) {
            return;
        }
        m_sprite.SetSprite(m_androidName);
    }
}
