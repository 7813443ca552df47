using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// A number drawn with a sprite a character (m_spritePrefix + the digit, or + "x" for the cross before
/// a combo's count), centred in m_mainTransform. Playing a number pops its characters in one after
/// another, on unscaled time so that it plays while the game is paused.
/// </summary>
public class ComboSpriteNumber : MonoBehaviour
{
	public Transform m_mainTransform;
	// The first character; the others are copies of it beside it.
	public tk2dSprite m_charSprite;
	public string m_spritePrefix = "num_";
	public float m_charSpacing = 0.4f;
	public float m_popTime = 0.15f;

	protected List<tk2dSprite> m_chars;

	/// <summary>
	/// Clears the number shown.
	/// </summary>
	public void Init()
	{
		if (m_chars == null)
		{
			m_chars = new List<tk2dSprite>();
			m_chars.Add(m_charSprite);
		}
		foreach (tk2dSprite c in m_chars)
		{
			HOTween.Kill(c.transform);
			c.gameObject.SetActive(false);
		}
	}

	public void PlayNumber(int _number, bool _showCross)
	{
		Init();
		string str = (_showCross ? "x" : string.Empty) + _number;
		for (int i = 0; i < str.Length; i++)
		{
			if (i == m_chars.Count)
				m_chars.Add(Instantiate(m_charSprite, m_mainTransform));
			tk2dSprite c = m_chars[i];
			c.gameObject.SetActive(true);
			c.SetSprite(m_spritePrefix + str[i]);
			c.transform.localPosition = Vector3.right * (i - (str.Length - 1) / 2f) * m_charSpacing;
			c.transform.localScale = Vector3.one;
			HOTween.From(c.transform, m_popTime, new TweenParms().Prop("localScale", Vector3.zero).Delay(i * m_popTime)
				.Ease(EaseType.EaseOutBack).UpdateType(UpdateType.TimeScaleIndependentUpdate));
		}
	}
}
