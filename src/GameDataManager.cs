using System;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The player's saved data: banks, lives, level and experience, free-gold flags and play counts.
/// Kept as one JSON record in PlayerPrefs with its MD5 hash; a record whose hash does not match is
/// dropped and a new player's data is used. The banks are held through Util.encryptInt.
/// </summary>
public class GameDataManager
{
	private const string SAVE_KEY = "GAME_SAVE_DATA";
	private const string SAVE_HASH_KEY = "GAME_SAVE_HASH";

	[Serializable]
	public class LifeData
	{
		public int NumberOfLife = GlobalDefination.LIFE_DEDAULT_CAP;
		public int MaxNumberOfLife = GlobalDefination.LIFE_DEDAULT_CAP;
		/// <summary>
		/// DateTime.ToBinary text of the regeneration anchor; empty until LifeToolkit first saves one.
		/// </summary>
		public string LastTimerRecord = string.Empty;
	}

	[Serializable]
	public class SaveData
	{
		public int m_gold = Util.encryptInt(0);
		public int m_gem = Util.encryptInt(0);
		public int m_playerLevel = 1;
		public long m_playerExp;
		public int m_totalPlayCount;
		public bool[] m_freeGoldGiven = new bool[Enum.GetValues(typeof(GlobalDefination.FreeGoldType)).Length];
		public LifeData m_life = new LifeData();
		// Each utility's level bought, in ShopUtility's order.
		public GlobalDefination.PowerLevel[] m_shopUtilityLevels = { GlobalDefination.PowerLevel.NONE, GlobalDefination.PowerLevel.NONE, GlobalDefination.PowerLevel.NONE };
		// The player's kills of each fish found, and the maps whose completed set was shown.
		public System.Collections.Generic.List<FishCollection> m_fishKills = new System.Collections.Generic.List<FishCollection>();
		public bool[] m_collectionCompleteShown = new bool[Enum.GetValues(typeof(GlobalDefination.GameMap)).Length];
		// The journey level chosen, and each level's best score by level (from 1).
		public int m_journeyLevel = 1;
		public BestScoreStruct[] m_journeyBestScores = new BestScoreStruct[0];
		// CardSystem's save record as JSON text, as JsonUtility keeps no dictionaries.
		public string m_cards = string.Empty;
		// Each map's best score and depth, the maps a level-up opened (NEW), the premium
		// double coin bought.
		public BestScoreStruct[] m_bestZoneScores = new BestScoreStruct[Enum.GetValues(typeof(GlobalDefination.GameMap)).Length];
		public int[] m_bestDepths = new int[Enum.GetValues(typeof(GlobalDefination.GameMap)).Length];
		public GlobalDefination.GameMapLevel[] m_mapLevels = new GlobalDefination.GameMapLevel[Enum.GetValues(typeof(GlobalDefination.GameMap)).Length];
		public GlobalDefination.PremiumRewardDoubleCoin m_premiumDoubleCoin;
	}

	private static SaveData m_data;

	private static SaveData Data
	{
		get
		{
			if(m_data == null)
			{
				Load();
			}
			return m_data;
		}
	}

	public static void Load()
	{
		string json = PlayerPrefs.GetString(SAVE_KEY, string.Empty);
		m_data = null;
		if(json != string.Empty)
		{
			if(Util.verifyMd5Hash(json, PlayerPrefs.GetString(SAVE_HASH_KEY, string.Empty)))
			{
				m_data = JsonUtility.FromJson<SaveData>(json);
			}
			else
			{
				Debug.LogError("Saved game data failed its check; starting new data.");
			}
		}
		if(m_data == null)
		{
			m_data = new SaveData();
		}
	}

	public static void Save()
	{
		string json = JsonUtility.ToJson(Data);
		PlayerPrefs.SetString(SAVE_KEY, json);
		PlayerPrefs.SetString(SAVE_HASH_KEY, Util.getMd5Hash(json));
		PlayerPrefs.Save();
	}

	public static int GoldEarnBank
	{
		get { return Util.decryptInt(Data.m_gold); }
		set { Data.m_gold = Util.encryptInt(Mathf.Clamp(value, 0, GlobalDefination.MAX_COIN)); }
	}

	public static int GemEarnBank
	{
		get { return Util.decryptInt(Data.m_gem); }
		set { Data.m_gem = Util.encryptInt(Mathf.Clamp(value, 0, GlobalDefination.MAX_GEM)); }
	}

	public static bool isEnoughGem(int _amount)
	{
		return GemEarnBank >= _amount;
	}

	public static LifeData PlayerGameLife
	{
		get { return Data.m_life; }
	}

	public static int PlayerLevel
	{
		get { return Data.m_playerLevel; }
		set { Data.m_playerLevel = Mathf.Clamp(value, 1, GlobalDefination.MAX_LEVEL); }
	}

	public static long PlayerLevelExperience
	{
		get { return Data.m_playerExp; }
		set { Data.m_playerExp = value; }
	}

	public static bool getIsFreeGoldGive(GlobalDefination.FreeGoldType _type)
	{
		return Data.m_freeGoldGiven[(int)_type];
	}

	public static void setFreeGoldGived(GlobalDefination.FreeGoldType _type)
	{
		Data.m_freeGoldGiven[(int)_type] = true;
	}

	public static int getTotalPlayCount()
	{
		return Data.m_totalPlayCount;
	}

	public static GlobalDefination.PowerLevel getShopUtilityLevel(GlobalDefination.ShopUtility _type)
	{
		return Data.m_shopUtilityLevels[(int)_type];
	}

	public static void setShopUtilityLevel(GlobalDefination.ShopUtility _type, GlobalDefination.PowerLevel _level)
	{
		Data.m_shopUtilityLevels[(int)_type] = _level;
	}

	/// <summary>
	/// The fish of the map that the player has killed, by name; the records are the saved ones.
	/// </summary>
	public static System.Collections.Generic.Dictionary<string, FishCollection> getFishKillDataFromMap(GlobalDefination.GameMap _map)
	{
		var kills = new System.Collections.Generic.Dictionary<string, FishCollection>();
		foreach(FishCollection fish in Data.m_fishKills)
		{
			if(fish.m_map == _map)
				kills[fish.m_name] = fish;
		}
		return kills;
	}

	public static long getTotalFishKill()
	{
		long total = 0;
		foreach(FishCollection fish in Data.m_fishKills)
			total += fish.m_killCount;
		return total;
	}

	public static void addFishKill(GlobalDefination.GameMap _map, string _name, int _amount)
	{
		FishCollection fish;
		if(!getFishKillDataFromMap(_map).TryGetValue(_name, out fish))
		{
			fish = new FishCollection { m_map = _map, m_name = _name };
			Data.m_fishKills.Add(fish);
		}
		fish.m_killCount += _amount;
	}

	public static bool getCollectionCompleteShown(GlobalDefination.GameMap _map)
	{
		return Data.m_collectionCompleteShown[(int)_map];
	}

	public static void setCollectionCompleteShown(GlobalDefination.GameMap _map)
	{
		Data.m_collectionCompleteShown[(int)_map] = true;
	}

	public static int JourneyLevel
	{
		get { return Data.m_journeyLevel; }
		set { Data.m_journeyLevel = value; }
	}

	/// <summary>
	/// Null for a level without a best score (a record left empty reads as score 0).
	/// </summary>
	public static BestScoreStruct getJourneyBestScore(int _level)
	{
		BestScoreStruct[] scores = Data.m_journeyBestScores;
		if(_level < 1 || _level > scores.Length || scores[_level - 1] == null || scores[_level - 1].score <= 0)
		{
			return null;
		}
		return scores[_level - 1];
	}

	public static void setJourneyBestScore(int _level, BestScoreStruct _score)
	{
		if(Data.m_journeyBestScores.Length < _level)
		{
			Array.Resize(ref Data.m_journeyBestScores, _level);
		}
		Data.m_journeyBestScores[_level - 1] = _score;
	}

	public static CurrentGameData DataCurrentGame { get; set; } = new CurrentGameData();

	public static void saveCards()
	{
		Data.m_cards = JsonConvert.SerializeObject(MonoSingleton<CardSystem>.Instance.getSaveData());
	}

	/// <summary>
	/// Loads the card catalogue, then the player's cards; a record that version 2.1.0 wrote has no
	/// found list, so CardSystem rebuilds it.
	/// </summary>
	public static void loadCards()
	{
		CardSystem cards = MonoSingleton<CardSystem>.Instance;
		cards.InitCards();
		if(Data.m_cards == string.Empty)
		{
			return;
		}
		CardSaveData data = JsonConvert.DeserializeObject<CardSaveData>(Data.m_cards);
		if(data.FoundCards == null)
		{
			cards.setCardSaveData(JsonConvert.DeserializeObject<CardSaveDataV210>(Data.m_cards));
		}
		else
		{
			cards.setCardSaveData(data);
		}
	}

	// The saved record as text, for the copies kept with the player's accounts.
	public static string getSaveText()
	{
		saveCards();
		return JsonUtility.ToJson(Data);
	}

	/// <summary>
	/// Takes a record that getSaveText made as the player's data, with its cards; saved at once.
	/// </summary>
	public static void loadSaveText(string _text)
	{
		m_data = JsonUtility.FromJson<SaveData>(_text);
		Save();
		loadCards();
	}

	public static GlobalDefination.PremiumRewardDoubleCoin PremiumDoubleCoin
	{
		get { return Data.m_premiumDoubleCoin; }
		set { Data.m_premiumDoubleCoin = value; }
	}

	/// <summary>
	/// Null for a map without a best score yet.
	/// </summary>
	public static BestScoreStruct getBestZoneScore(GlobalDefination.GameMap _map)
	{
		return Data.m_bestZoneScores[(int)_map];
	}

	public static void setBestZoneScore(GlobalDefination.GameMap _map, BestScoreStruct _score)
	{
		Data.m_bestZoneScores[(int)_map] = _score;
	}

	public static int getBestDepth(GlobalDefination.GameMap _map)
	{
		return Data.m_bestDepths[(int)_map];
	}

	public static void setBestDepth(GlobalDefination.GameMap _map, int _meter)
	{
		Data.m_bestDepths[(int)_map] = _meter;
	}

	public static void setGameMapLevel(GlobalDefination.GameMap _map, GlobalDefination.GameMapLevel _level)
	{
		Data.m_mapLevels[(int)_map] = _level;
	}

	public static void addTotalPlayCount()
	{
		Data.m_totalPlayCount++;
	}
}
