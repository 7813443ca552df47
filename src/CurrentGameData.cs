using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The round being played: what the level records (kills, gold, depth, score), the cards it awards
/// at its end and its experience multiplier.
/// </summary>
public class CurrentGameData
{
	public int m_cardAmount;
	public float m_expMultiplier = 1f;

	public void setEXPMultiplier(float _mul)
	{
		m_expMultiplier = _mul;
	}

	// What the level records in the round, and its copy into the saved data at its end.
	public long GameScoreCurrentGame { get; private set; }
	public int GoldEarnCurrentGame { get; set; }
	public int TotalObstacleFishKillCount { get; set; }
	/// <summary>
	/// The deepest point of the dive, in meters.
	/// </summary>
	public int DepthMeterReachCurrentGame { get; private set; }
	/// <summary>
	/// The fish killed in the round, by sprite name, with their kills.
	/// </summary>
	public Dictionary<string, int> FishListDataCurrentGame { get; } = new Dictionary<string, int>();
	// Set by the copy: the round beat the map's best score, or its best depth.
	public bool BestZoneScore { get; private set; }
	public bool BestDepthAchieved { get; private set; }

	public void setGameScoreCurrentGame(long _score)
	{
		GameScoreCurrentGame = _score;
	}

	public void setDepthMeterReachCurrentGame(int _meter)
	{
		DepthMeterReachCurrentGame = Mathf.Max(DepthMeterReachCurrentGame, _meter);
	}

	public void addFishKill(string _name, int _amount = 1)
	{
		int kills;
		FishListDataCurrentGame.TryGetValue(_name, out kills);
		FishListDataCurrentGame[_name] = kills + _amount;
	}

	/// <summary>
	/// A point of experience for each meter of the dive, times the cards' multiplier.
	/// </summary>
	public int getExpCurrentGame()
	{
		return Mathf.FloorToInt(DepthMeterReachCurrentGame * m_expMultiplier);
	}

	/// <summary>
	/// The round's kills join the player's collection; its score (with the weapon and cards it was
	/// made with) and its depth become the map's bests when they beat them; one more round played.
	/// </summary>
	public void CopyCurrentDataToSaveGameData(GlobalDefination.GameMap _map, GlobalDefination.PowerType _weapon)
	{
		foreach(KeyValuePair<string, int> fish in FishListDataCurrentGame)
		{
			MonoSingleton<FishManager>.Instance.addFishKill(fish.Key, fish.Value);
		}
		BestScoreStruct best = GameDataManager.getBestZoneScore(_map);
		BestZoneScore = GameScoreCurrentGame > (best != null ? best.score : 0);
		if(BestZoneScore)
		{
			best = new BestScoreStruct();
			best.score = GameScoreCurrentGame;
			best.weapon = _weapon;
			best.date = DateTime.Now.ToString("yyyy-MM-dd");
			best.cards = (string[])MonoSingleton<CardSystem>.Instance.m_usedCards.Clone();
			GameDataManager.setBestZoneScore(_map, best);
		}
		BestDepthAchieved = DepthMeterReachCurrentGame > GameDataManager.getBestDepth(_map);
		if(BestDepthAchieved)
		{
			GameDataManager.setBestDepth(_map, DepthMeterReachCurrentGame);
		}
		GameDataManager.addTotalPlayCount();
	}

	/// <summary>
	/// The maps that a level-up opened are kept as new.
	/// </summary>
	public void SaveGameMapUnlockedToSaveData(GlobalDefination.GameMap[] _maps)
	{
		foreach(GlobalDefination.GameMap map in _maps)
		{
			GameDataManager.setGameMapLevel(map, GlobalDefination.GameMapLevel.NEW);
		}
	}
}
