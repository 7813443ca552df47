using System.Collections;
using UnityEngine;

/// <summary>
/// The player's level: its number, and a bar of the experience toward the next level, which takes
/// m_baseExp times the level. Added experience raises the level at once in the saved data (up to
/// MAX_LEVEL, where the bar stays full), while the bar runs up over m_fillTime a level; a level-up
/// then shows the rank-up screen with the new level. The weapons, utilities and maps that a new level
/// unlocks are shown on their unlock screens, in turn.
/// </summary>
public class PlayerLevelToolkit : MonoBehaviour
{
	public tk2dTextMesh m_txtLevel;
	public tk2dTextMesh m_txtExp;
	public tk2dClippedSprite m_expBar;
	public int m_baseExp = 100;
	public float m_fillTime = 1f;

	void Start()
	{
		showLevel(GameDataManager.PlayerLevel, GameDataManager.PlayerLevelExperience);
	}

	protected long GetExpToNextLevel(int _level)
	{
		return (long)m_baseExp * _level;
	}

	/// <summary>
	/// _levelUpReward is the gold for the levels gained; _onCompleted gets the level before, once the
	/// bar has run.
	/// </summary>
	public void AddExp(int _exp, System.Action<int> _onCompleted, out int _levelUpReward)
	{
		int oldLevel = GameDataManager.PlayerLevel;
		long oldExp = GameDataManager.PlayerLevelExperience;
		int level = oldLevel;
		long exp = oldExp + _exp;
		while(level < GlobalDefination.MAX_LEVEL && exp >= GetExpToNextLevel(level))
		{
			exp -= GetExpToNextLevel(level);
			level++;
		}
		if(level >= GlobalDefination.MAX_LEVEL)
		{
			exp = 0;
		}
		GameDataManager.PlayerLevel = level;
		GameDataManager.PlayerLevelExperience = exp;
		_levelUpReward = (level - oldLevel) * GlobalDefination.PLAYER_RANKUP_REWARD;
		StopAllCoroutines();
		StartCoroutine(runExp(oldLevel, oldExp, level, exp, _onCompleted));
	}

	IEnumerator runExp(int _oldLevel, long _oldExp, int _level, long _exp, System.Action<int> _onCompleted)
	{
		for(int lv = _oldLevel; lv <= _level && lv < GlobalDefination.MAX_LEVEL; lv++)
		{
			float need = GetExpToNextLevel(lv);
			float from = lv == _oldLevel ? _oldExp / need : 0f;
			float to = lv == _level ? _exp / need : 1f;
			for(float t = 0f; t < (to - from) * m_fillTime; t += Time.deltaTime)
			{
				showBar(lv, from + t / m_fillTime, (long)((from + t / m_fillTime) * need));
				yield return null;
			}
		}
		showLevel(_level, _exp);
		if(_level > _oldLevel)
		{
			UnlockRankUp rankUp = UnlockSystem.Instance.OpenPop(UnlockSystem.UnlockWindowType.RANK_UP, GlobalDefination.PopInsertType.QUEUE, UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER) as UnlockRankUp;
			rankUp.SetRankNumber(_level);
		}
		if(_onCompleted != null)
		{
			_onCompleted(_oldLevel);
		}
	}

	protected void showLevel(int _level, long _exp)
	{
		if(_level >= GlobalDefination.MAX_LEVEL)
		{
			showBar(_level, 1f, 0);
			Util.Settk2dTextMesh(m_txtExp, Language.Get("UI_MAX"));
			return;
		}
		showBar(_level, (float)_exp / GetExpToNextLevel(_level), _exp);
	}

	protected void showBar(int _level, float _fill, long _exp)
	{
		Util.Settk2dTextMesh(m_txtLevel, _level.ToString());
		Util.Settk2dTextMesh(m_txtExp, _exp.ToString("N0") + "/" + GetExpToNextLevel(_level).ToString("N0"));
		m_expBar.ClipRect = new Rect(0f, 0f, Mathf.Clamp01(_fill), 1f);
	}

	public void showWeaponsUnlock(GlobalDefination.PowerType[] _weapons)
	{
		foreach(GlobalDefination.PowerType weapon in _weapons)
		{
			UnlockWeapon pop = UnlockSystem.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_WEAPON, GlobalDefination.PopInsertType.QUEUE, UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER) as UnlockWeapon;
			pop.SetUnlockWeapon(weapon);
		}
	}

	public void showUtilitiesUnlock(GlobalDefination.ShopUtility[] _utilities)
	{
		foreach(GlobalDefination.ShopUtility utility in _utilities)
		{
			UnlockWeapon pop = UnlockSystem.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_UTILITY, GlobalDefination.PopInsertType.QUEUE, UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER) as UnlockWeapon;
			pop.SetUnlockUtility(utility);
		}
	}

	public void showMapsUnlock(GlobalDefination.GameMap[] _maps)
	{
		foreach(GlobalDefination.GameMap map in _maps)
		{
			UnlockZone pop = UnlockSystem.Instance.OpenPop(UnlockSystem.UnlockWindowType.UNLOCK_ZONE, GlobalDefination.PopInsertType.QUEUE, UnlockSystem.UnlockPopupMethod.SCALE_TO_CENTER) as UnlockZone;
			pop.SetUnlockZone(map);
		}
	}
}
