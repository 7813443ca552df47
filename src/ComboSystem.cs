using UnityEngine;

/// <summary>
/// A level's combo count and score multiplier, as the round's cards set them: the combo's constant,
/// the combos needed for each step of the multiplier, and a multiplier added at the end.
/// </summary>
public class ComboSystem : MonoBehaviour
{
	public int m_comboConstant;
	public int m_multiplierConstant;
	public int m_extraMultiplier;

	public void setComboConstant(int _value) { m_comboConstant = _value; }
	public void setMultiplierConstant(int _value) { m_multiplierConstant = _value; }
	public void setExtraMultiplier(int _value) { m_extraMultiplier = _value; }

	/// <summary>
	/// The round's score multiplier: the combos' multiplier, which starts at 1, with the cards'
	/// extra multiplier added at the end.
	/// </summary>
	public int ComboMultiplier
	{
		get { return 1 + m_extraMultiplier; }
	}
}
