using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// The player's info bar at the top of the screen, with the level widget. It tweens up by
/// m_outOffsetY to leave the screen and back to where it was placed, on unscaled time so that it
/// moves while the game is paused.
/// </summary>
public class PlayerGameInfoUI : Singleton<PlayerGameInfoUI>
{
	public Transform m_content;
	public PlayerLevelToolkit m_playerLevelToolkit;
	public float m_outOffsetY = 200f;
	/// <summary>
	/// How long the bar takes to come back in the main menu.
	/// </summary>
	public float m_mainMenuTweenTime = 0.5f;
	public bool m_isShown = true;

	protected Vector3 m_inPosition;

	void Start()
	{
		m_inPosition = m_content.localPosition;
	}

	public PlayerLevelToolkit GetPlayerLevelToolkit()
	{
		return m_playerLevelToolkit;
	}

	/// <summary>
	/// Switches the touch of every button on the bar.
	/// </summary>
	public void SetEnabledClick(bool _enabled)
	{
		foreach(Collider c in GetComponentsInChildren<Collider>(true))
		{
			c.enabled = _enabled;
		}
	}

	public void TweenOut(float _delay, float _time)
	{
		m_isShown = false;
		tweenTo(m_inPosition + new Vector3(0f, m_outOffsetY, 0f), _delay, _time, EaseType.EaseInQuart);
	}

	public void TweenIn(float _delay, float _time)
	{
		m_isShown = true;
		tweenTo(m_inPosition, _delay, _time, EaseType.EaseOutQuart);
	}

	public void TweenInMainMenu(float _delay)
	{
		TweenIn(_delay, m_mainMenuTweenTime);
	}

	protected void tweenTo(Vector3 _position, float _delay, float _time, EaseType _ease)
	{
		HOTween.Kill(m_content);
		HOTween.To(m_content, _time, new TweenParms().Prop("localPosition", _position).Delay(_delay).Ease(_ease).UpdateType(UpdateType.TimeScaleIndependentUpdate));
	}
}
