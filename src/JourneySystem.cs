using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The journey mode: its levels' goals (GameData/Journey/level), the level being played, each
/// level's best score (kept in the player's saved data) and the chips locks that gate levels. Kept
/// across scene loads.
/// </summary>
public class JourneySystem : MonoSingleton<JourneySystem>
{
	private const string LEVEL_PATH = "GameData/Journey/level";
	private const string CHIPS_LOCK_PATH = "GameData/Journey/chipslock";

	private JourneyLevelData[] m_levels;
	private ChipsLockLevel[] m_chipsLocks;

	/// <summary>
	/// Facebook friends' ids for the journey map; emptied when the player logs out.
	/// </summary>
	protected List<string> m_friendIds = new List<string>();

	protected override void init()
	{
		DontDestroyOnLoad(gameObject);
		m_levels = Util.readData<JourneyLevelData>(Resources.Load<TextAsset>(LEVEL_PATH).text);
	}

	public int LevelCount
	{
		get { return m_levels.Length; }
	}

	/// <summary>
	/// The level chosen to play, from 1; saved with the player's data.
	/// </summary>
	public int CurrentLevel
	{
		get { return Mathf.Clamp(GameDataManager.JourneyLevel, 1, LevelCount); }
		set { GameDataManager.JourneyLevel = Mathf.Clamp(value, 1, LevelCount); }
	}

	public JourneyLevelData getLevelData(int _level)
	{
		return m_levels[Mathf.Clamp(_level, 1, LevelCount) - 1];
	}

	/// <summary>
	/// The cards that open a locked level; the lock data is read when first asked for.
	/// </summary>
	public ChipsLockLevel getChipsLockLevel(GlobalDefination.JourneyLevelLock _lock)
	{
		if(m_chipsLocks == null)
		{
			m_chipsLocks = Util.readData<ChipsLockLevel>(Resources.Load<TextAsset>(CHIPS_LOCK_PATH).text);
		}
		return Array.Find(m_chipsLocks, c => c.Lock == _lock);
	}

	/// <summary>
	/// The level's best score, or null when it has none yet.
	/// </summary>
	public BestScoreStruct getBestScore(int _level)
	{
		return GameDataManager.getJourneyBestScore(_level);
	}

	/// <summary>
	/// Keeps the score as the level's best, dated today, when it beats the one kept; the data is saved
	/// at once. Answers whether it is a new best.
	/// </summary>
	public bool setBestScore(int _level, long _score, GlobalDefination.PowerType _weapon, string[] _cards)
	{
		BestScoreStruct best = getBestScore(_level);
		if(best != null && best.score >= _score)
		{
			return false;
		}
		best = new BestScoreStruct();
		best.score = _score;
		best.weapon = _weapon;
		best.date = DateTime.Now.ToString("yyyy-MM-dd");
		best.cards = _cards;
		GameDataManager.setJourneyBestScore(_level, best);
		GameSystem.Instance.GameSave.SaveGame();
		return true;
	}

	/// <summary>
	/// After a Facebook login: the ids of the friends fetched so far, with the player's own.
	/// </summary>
	public void checkFacebookFriendList()
	{
		m_friendIds = new List<string>(FBAgent.Instance.FriendListIdsIncludeMe);
	}

	public void onFBLogout()
	{
		m_friendIds.Clear();
	}
}
