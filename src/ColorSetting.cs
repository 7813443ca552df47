using UnityEngine;

/// <summary>
/// The UI's colours by tag, as the editor sets them (one colour per tag, in the same order). Kept across
/// scene loads.
/// </summary>
public class ColorSetting : MonoSingleton<ColorSetting>
{
	public ColorTag[] m_colorTags;
	public Color[] m_colors;

	protected override void init()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// White for a tag that has no colour set.
	/// </summary>
	public Color getColor(ColorTag _tag)
	{
		int index = System.Array.IndexOf(m_colorTags, _tag);
		return index < 0 ? Color.white : m_colors[index];
	}
}
