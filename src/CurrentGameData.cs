/// <summary>
/// The round being played: the cards it awards at its end and its experience multiplier.
/// </summary>
public class CurrentGameData
{
	public int m_cardAmount;
	public float m_expMultiplier = 1f;

	public void setEXPMultiplier(float _mul)
	{
		m_expMultiplier = _mul;
	}
}
