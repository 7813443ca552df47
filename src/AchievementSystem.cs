using UnityEngine;

/// <summary>
/// The achievements of play. Each type keeps its record (a round's best multiplier, a round's most
/// kills, the kills in all) in the prefs; a figure past the record reports the rise to the game
/// service as steps of the type's incremental achievement. While signed out nothing is kept, so a
/// later round reports the whole rise.
/// </summary>
public class AchievementSystem
{
	private const string RECORD_KEY = "ACHIEVEMENT_RECORD_";

	protected static AchievementSystem m_instance;

	public static AchievementSystem Instance
	{
		get
		{
			if(m_instance == null)
			{
				m_instance = new AchievementSystem();
			}
			return m_instance;
		}
	}

	/// <summary>
	/// _value is the figure reached; when it passes the record, _record is kept as the new record.
	/// </summary>
	public void AddAchievement(AchievementType _type, int _value, int _record)
	{
		int old = PlayerPrefs.GetInt(RECORD_KEY + _type, 0);
		if(_value <= old || !GameAgent.Instance.getIsAuthenticated())
		{
			return;
		}
		PlayerPrefs.SetInt(RECORD_KEY + _type, _record);
		GameAgent.Instance.submitIncrementAchievement(getAchievementId(_type), _record - old);
	}

	private static string getAchievementId(AchievementType _type)
	{
		return "YOUR_" + _type + "_ACHIEVEMENT_ID";
	}
}
