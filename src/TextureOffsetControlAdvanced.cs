using UnityEngine;

public class TextureOffsetControlAdvanced : MonoBehaviour {
	
	// offset speed (percentage per second) in tex-coord space.
	public Vector2 m_offsetSpeed = Vector2.zero;
	
	private Vector2 m_offset = Vector2.zero;
	
	void Update () {

		m_offset.x = (Time.time * m_offsetSpeed.x) % 1;
		m_offset.y = (Time.time * m_offsetSpeed.y) % 1;
        // The renderer is looked up on every frame instead of being cached.
        GetComponent<Renderer>().material.mainTextureOffset = m_offset;
	}


}
