using UnityEngine;

public class CloudControl : MonoBehaviour 
{
	public float m_minSpeed = 0f;
	public float m_maxSpeed = 0f;
	
	private float m_speed = 0f;
	private float m_screenOffset = 0f;
	
	private Transform m_transform;
	
	// Use this for initialization
	void Start () 
	{
		useGUILayout = false;
		
		m_speed = Random.Range(m_minSpeed, m_maxSpeed);
		// Half the sprite width, so a cloud wraps only once it is fully off the left edge and
		// re-enters fully off the right edge.
		m_screenOffset = Mathf.Abs(Util.Gettk2dSpriteSize(gameObject).x) / 2;
		m_transform = transform;
	}
	
	/// <summary>
	/// Called by CloudController each fixed step; wraps first, then moves, so a wrapped cloud
	/// starts its travel from just past the right edge.
	/// </summary>
	public void updateAnimation(float _deltaTime)
	{	
		// if is out of the screen, then put it back on the screen
		if (m_transform.localPosition.x + m_screenOffset < MonoSingleton<ScreenManager>.Instance.Left) {
			Vector3 _newPos = m_transform.localPosition;
			_newPos.x = MonoSingleton<ScreenManager>.Instance.Right + m_screenOffset;
			m_transform.localPosition = _newPos;
		}
		
		// allways move to the left
		m_transform.Translate(m_speed * _deltaTime * Vector3.left);
	}
}
