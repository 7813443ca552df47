/*
 * Scrolls a background fish sprite downward at a rate tied to the player's vertical speed and
 * wraps it between the screen's bottom and top. It starts transparent and fades in while the
 * player is near a fixed height.
 */
using UnityEngine;

public class FishParallaxScrolling : MonoBehaviour 
{
	public float m_speed;
	
	protected float m_startAppearPosY;
	
	protected tk2dSprite m_sprite;
	protected Transform m_transform;
	
	// Use this for initialization
	void Start () 
	{
		m_startAppearPosY = - 80;
		
		m_transform = transform;
		m_sprite = GetComponent<tk2dSprite>();
		
		m_sprite.color = new Color(m_sprite.color.r, m_sprite.color.g, m_sprite.color.b, 0);
	}
	
	// Update is called by Fish Parallax Controller
	public void updateFunc(Vector3 _playerPos, float _ySpeed)
	{	
		// The step uses fixedDeltaTime and 1.2 times the player's y speed, so a negative speed
		// scrolls the sprite upward.
		m_transform.Translate(Vector3.down * m_speed * Time.fixedDeltaTime * (_ySpeed * 1.2f));
		
		// Inside the band from y -80 to -40, alpha is 1 minus the distance from -80 over 20: 1 at
		// -80, 0.5 at -70 and zero at -60, and it goes negative above that.
		if (_playerPos.y <= m_startAppearPosY + 40 && _playerPos.y >= m_startAppearPosY) {
			m_sprite.color = 
			new Color(m_sprite.color.r, m_sprite.color.g, m_sprite.color.b, 1 - Mathf.Abs(_playerPos.y - m_startAppearPosY) / 20);
		}
		
		if (m_transform.localPosition.y < MonoSingleton<ScreenManager>.Instance.Bottom) {
			m_transform.localPosition = new Vector3(m_transform.localPosition.x, MonoSingleton<ScreenManager>.Instance.Top, m_transform.localPosition.z);
		}
		else if (m_transform.localPosition.y > MonoSingleton<ScreenManager>.Instance.Top) {
			m_transform.localPosition = new Vector3(m_transform.localPosition.x, MonoSingleton<ScreenManager>.Instance.Bottom, m_transform.localPosition.z);
		}
	}
}
