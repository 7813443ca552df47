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
		public string m_version = GlobalDefination.DATA_VERSION_NUMBER;
		public int m_gold = Util.encryptInt(0);
		public int m_gem = Util.encryptInt(0);
		public int m_playerLevel = 1;
		public long m_playerExp;
		public int m_totalPlayCount;
		public bool[] m_freeGoldGiven = new bool[Enum.GetValues(typeof(GlobalDefination.FreeGoldType)).Length];
		public LifeData m_life = new LifeData();
		// Shop: each utility's level bought, in ShopUtility's order.
		public GlobalDefination.PowerLevel[] m_shopUtilityLevels = { GlobalDefination.PowerLevel.NONE, GlobalDefination.PowerLevel.NONE, GlobalDefination.PowerLevel.NONE };
		// Cards: CardSystem's save record as JSON text, as JsonUtility keeps no dictionaries.
		public string m_cards = string.Empty;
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

	public static bool IsLoaded
	{
		get { return m_data != null; }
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

	// Shop:
	public static GlobalDefination.PowerLevel getShopUtilityLevel(GlobalDefination.ShopUtility _type)
	{
		return Data.m_shopUtilityLevels[(int)_type];
	}

	public static void setShopUtilityLevel(GlobalDefination.ShopUtility _type, GlobalDefination.PowerLevel _level)
	{
		Data.m_shopUtilityLevels[(int)_type] = _level;
	}

	// Cards:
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
}
