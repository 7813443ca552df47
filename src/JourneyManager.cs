using UnityEngine;

/// <summary>
/// The goal of the journey level being played, read from JourneySystem's level data when the level
/// starts: the score needed to pass, and a goal of pass type and amount (m_passVar names its fish,
/// jellyfish or item). The goal panel slides in at the start and when the goal is met, when its
/// row is ticked, and slides out again after m_infoShowTime. The level's best score shows beside it.
/// </summary>
public class JourneyManager : MonoSingleton<JourneyManager>
{
	public JourneyInGameInfo m_gameInfo;
	public JourneyInGameTick m_passTick;
	public JourneyHighScores m_highScores;
	public float m_infoShowTime = 3f;

	[HideInInspector] public long m_minScore;
	[HideInInspector] public GlobalDefination.JourneyPassType m_passType;
	[HideInInspector] public int m_passAmount;
	[HideInInspector] public string m_passVar;

	protected int m_passCount;

	protected override void init()
	{
		JourneyLevelData data = MonoSingleton<JourneySystem>.Instance.getLevelData(MonoSingleton<JourneySystem>.Instance.CurrentLevel);
		m_minScore = data.min_score;
		m_passType = data.pass_type;
		m_passAmount = data.pass_amount;
		m_passVar = data.pass_var;
		m_passCount = 0;
	}

	void Start()
	{
		int level = MonoSingleton<JourneySystem>.Instance.CurrentLevel;
		m_highScores.setLevel(level);
		m_highScores.setHighScore(MonoSingleton<JourneySystem>.Instance.getBestScore(level));
		m_gameInfo.updateInfo();
		m_passTick.setInit();
		showInfo();
	}

	protected bool IsPassTypeDone
	{
		get { return m_passType == GlobalDefination.JourneyPassType.NONE || m_passCount >= m_passAmount; }
	}

	/// <summary>
	/// A journey item taken in the level; the one that the goal names counts toward it.
	/// </summary>
	public void addItemCollect(string _id)
	{
		if(m_passType != GlobalDefination.JourneyPassType.SAVE_FISH || _id != m_passVar || IsPassTypeDone)
		{
			return;
		}
		m_passCount++;
		if(IsPassTypeDone)
		{
			m_passTick.setTick();
			showInfo();
		}
	}

	protected void showInfo()
	{
		CancelInvoke("hideInfo");
		m_gameInfo.moveItIn();
		Invoke("hideInfo", m_infoShowTime);
	}

	protected void hideInfo()
	{
		m_gameInfo.moveItOut();
	}
}
