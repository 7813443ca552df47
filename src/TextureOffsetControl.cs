 using UnityEngine;

public class TextureOffsetControl : MonoBehaviour {
	
	// offset speed (percentage per second) in tex-coord space.
	public Vector2 m_offsetSpeed = Vector2.zero;
	
	// offset vector (easily stores percentage-offset settings)
	private Vector2 m_offset = Vector2.zero;
	
	// reference to our renderer.
	private Material m_material;
	
	// Grab a reference to our renderer.
	void Awake () {
		// Accessing .material produces a per-renderer instance, so other objects that share the
		// material are unaffected.
		m_material = GetComponent<Renderer>().material;
	}
	
	//Please see: http://docs.unity3d.com/369/Documentation/ScriptReference/Material-mainTextureOffset.html
	//
	// Integer values are just added to the texture.
	// This is useful for so called speed maps. 
	// Such maps can be used to control the moving speed of a tunnel.
	// By adding decimal values to the offset we create animated textures. 
	// Values below 0 or greater than 1 are not clipped, so that we can, 
	// for example, describe a west wind with -0.3 offsets, loop mapped textures 
	// with 3.0 offsets and animate texture atlases with 1.25 offsets. 
	void Update () 
	{
		// Wrapping with % 1 keeps the offset inside (-1, 1); for example, time 12.5 at speed 0.3
		// gives 3.75, which becomes 0.75. Because this uses scaled time, scrolling stops when
		// timeScale is 0.
		m_offset.x = (Time.time * m_offsetSpeed.x) % 1;
		m_offset.y = (Time.time * m_offsetSpeed.y) % 1;
		m_material.mainTextureOffset = m_offset;
	}
}
