using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The persistent root of the game, kept across scene loads: the banks, pausing, scene changes and
/// the player's data. Scene changes with a transition close the camera's mask, pass through the
/// loading scene, then open the mask over the new scene.
/// </summary>
public class GameSystem : MonoSingleton<GameSystem>
{
	public static GlobalDefination.ShopSelectionPage ShopSelectionPaging = GlobalDefination.ShopSelectionPage.NONE;

	private static bool m_isPaused;

	/// <summary>
	/// A full-screen layer that takes every touch while something is being processed.
	/// </summary>
	public GameObject m_uiBlockLayer;

	/// <summary>
	/// Radius of the light around the mine in a level, in world units.
	/// </summary>
	public float m_lightAreaValue = 4f;

	public bool m_isDataLoaded;

	public MainMenuState MenuState { get; set; }

	public GlobalDefination.GameScene CurrentScene { get; private set; }

	public GameSave GameSave { get; private set; }

	private GlobalDefination.GameScene m_nextScene;
	private GlobalDefination.GameMap m_currentFishMap = GlobalDefination.GameMap.CORALBAY;

	protected override void init()
	{
		DontDestroyOnLoad(gameObject);
		m_isPaused = false;
		GameSave = new GameSave();
		GameDataManager.Load();
		GameDataManager.loadCards();
		m_isDataLoaded = true;
		SceneManager.sceneLoaded += onSceneLoaded;
	}

	/// <summary>
	/// The player's data is saved whenever the game leaves the foreground.
	/// </summary>
	void OnApplicationPause(bool _paused)
	{
		if(_paused)
		{
			GameSave.SaveGame();
		}
	}

	public static bool IsPaused
	{
		get { return m_isPaused; }
	}

	/// <summary>
	/// Pauses the game; with _stopTime the scaled clock stops too.
	/// </summary>
	public static void setPause(bool _stopTime)
	{
		m_isPaused = true;
		if(_stopTime)
		{
			Time.timeScale = 0f;
		}
	}

	public static void setResume(bool _startTime)
	{
		m_isPaused = false;
		if(_startTime)
		{
			Time.timeScale = 1f;
		}
	}

	public static void setTimeScaleResume()
	{
		setResume(true);
	}

	public static LifeToolkit LifeBank
	{
		get { return FindObjectOfType<LifeToolkit>(); }
	}

	/// <summary>
	/// Adds to the gold bank (capped at MAX_COIN) and shows it on every gold widget; with _save the
	/// data is written at once.
	/// </summary>
	public static void AddGoldToGoldBank(int _amount, bool _save = false)
	{
		GameDataManager.GoldEarnBank += _amount;
		foreach(GoldBankToolkit bank in FindObjectsOfType<GoldBankToolkit>())
		{
			bank.UpdateGoldBank();
		}
		if(_save)
		{
			Instance.GameSave.SaveGame();
		}
	}

	public static void AddGemToGemBank(int _amount, bool _save = false)
	{
		GameDataManager.GemEarnBank += _amount;
		foreach(GemToolkit bank in FindObjectsOfType<GemToolkit>())
		{
			bank.UpdateText();
		}
		if(_save)
		{
			Instance.GameSave.SaveGame();
		}
	}

	/// <summary>
	/// Pays gems for an item; refused, with the bank unchanged, when there are too few.
	/// </summary>
	public static bool BuyItemWithGameGem(int _price, bool _save = false)
	{
		if(!GameDataManager.isEnoughGem(_price))
		{
			return false;
		}
		AddGemToGemBank(-_price, _save);
		return true;
	}

	public void LoadScene(GlobalDefination.GameScene _scene, bool _transition = false)
	{
		m_nextScene = _scene;
		CameraTransition transition = FindObjectOfType<CameraTransition>();
		if(_transition && transition != null)
		{
			transition.BeginLoad();
		}
		else
		{
			SceneManager.LoadScene(_scene.ToString());
		}
	}

	private void onSceneLoaded(Scene _scene, LoadSceneMode _mode)
	{
		if(_scene.name == ObmevelHunter.SceneManager.LOADING_SCENE && m_nextScene != GlobalDefination.GameScene.LOADING)
		{
			SceneManager.LoadScene(m_nextScene.ToString());
			return;
		}

		// A plugin's demo screen is no game scene: the game's state stays as it was.
		GlobalDefination.GameScene scene;
		if(!System.Enum.TryParse(_scene.name, out scene))
		{
			return;
		}
		CurrentScene = scene;
		m_nextScene = CurrentScene;
		if((int)CurrentScene <= (int)GlobalDefination.GameMap.BLUEHOLE)
		{
			m_currentFishMap = (GlobalDefination.GameMap)CurrentScene;
		}
		else if(CurrentScene == GlobalDefination.GameScene.JOURNEY)
		{
			m_currentFishMap = GlobalDefination.GameMap.JOURNEY;
		}
		else if(CurrentScene == GlobalDefination.GameScene.TUTORIAL)
		{
			m_currentFishMap = GlobalDefination.GameMap.TUTORIAL;
		}

		CameraTransition transition = FindObjectOfType<CameraTransition>();
		if(transition != null)
		{
			transition.LoadLevel(CurrentScene);
		}
		MonoSingleton<AudioManager>.Instance.PlayBGM(isLevelScene(CurrentScene) ? Music.BGM_IN_GAME : Music.BGM_MAIN_MENU);
	}

	private static bool isLevelScene(GlobalDefination.GameScene _scene)
	{
		return (int)_scene <= (int)GlobalDefination.GameScene.BLUEHOLE || _scene == GlobalDefination.GameScene.JOURNEY || _scene == GlobalDefination.GameScene.TUTORIAL;
	}

	/// <summary>
	/// The map of the level being played, or of the last one.
	/// </summary>
	public GlobalDefination.GameMap GetCurrentFishMap()
	{
		return m_currentFishMap;
	}

	public float GetLightAreaValue
	{
		get { return m_lightAreaValue; }
	}

	public string GetTailSpriteNameByPowerLevel(GlobalDefination.PowerLevel _level)
	{
		return "mine_tail_" + ((int)_level + 1);
	}

	public void ShowUIBlockProcessingLayer(bool _show)
	{
		m_uiBlockLayer.SetActive(_show);
	}

	/// <summary>
	/// Switches the language, then closes the popups and loads the scene again so that every text is
	/// set in it.
	/// </summary>
	public IEnumerator resetLanguage(LanguageCode _code)
	{
		ShowUIBlockProcessingLayer(true);
		Language.SwitchLanguage(_code);
		yield return null;
		PopupSystem.Instance.TerminateAllPop();
		LoadScene(CurrentScene);
		yield return null;
		ShowUIBlockProcessingLayer(false);
	}

	public static string getPriceIconNameFromType(GlobalDefination.MissionRewardType _type)
	{
		switch(_type)
		{
			case GlobalDefination.MissionRewardType.GEM:
				return GlobalDefination.UI_GEM_ICON;
			case GlobalDefination.MissionRewardType.LIFE:
				return GlobalDefination.UI_LIFE_ICON;
			default:
				return GlobalDefination.UI_COIN_ICON;
		}
	}

	public static Color getPriceTextColorFromType(GlobalDefination.MissionRewardType _type)
	{
		ColorTag tag = _type == GlobalDefination.MissionRewardType.GEM ? ColorTag.PRICE_GEM_COLOR
			: _type == GlobalDefination.MissionRewardType.LIFE ? ColorTag.PRICE_LIFE_COLOR : ColorTag.PRICE_COIN_COLOR;
		return MonoSingleton<ColorSetting>.Instance.getColor(tag);
	}

	/// <summary>
	/// A level lamp's sprite, lit or not.
	/// </summary>
	public string GetLamp1(bool _on)
	{
		return _on ? "ui_lamp1_on" : "ui_lamp1_off";
	}

	/// <summary>
	/// Pays gold for an item; refused, with the bank unchanged, when there is too little.
	/// </summary>
	public static bool BuyItemWithGameGold(int _price, bool _save = false)
	{
		if(GameDataManager.GoldEarnBank < _price)
		{
			return false;
		}
		AddGoldToGoldBank(-_price, _save);
		return true;
	}

	/// <summary>
	/// LOCKED until the player reaches the utility's rank; then the level bought, NONE before any.
	/// </summary>
	public GlobalDefination.PowerLevel GetShopUtilityLevel(GlobalDefination.ShopUtility _type)
	{
		if(GameDataManager.PlayerLevel < MonoSingleton<ShopSystem>.Instance.getUtilityDataFromType(_type).level)
		{
			return GlobalDefination.PowerLevel.LOCKED;
		}
		return GameDataManager.getShopUtilityLevel(_type);
	}

	public void SetShopUtilityLevel(GlobalDefination.ShopUtility _type, GlobalDefination.PowerLevel _level)
	{
		GameDataManager.setShopUtilityLevel(_type, _level);
		GameSave.SaveGame();
	}

	/// <summary>
	/// The mine's sprite with the weapon on it: "mine_spin_blade" for SPIN_BLADE.
	/// </summary>
	public string GetMineSpriteNameByPowerType(GlobalDefination.PowerType _type)
	{
		return "mine_" + _type.ToString().ToLowerInvariant();
	}

	public int m_gameCount;
	public bool m_holdMasterHunter;
	public bool m_rateUs;
	public bool m_showAds;
	/// <summary>
	/// The rank from which a round can be revived.
	/// </summary>
	public int m_recoverUnlockLevel = 2;
	/// <summary>
	/// The fish's sprites of each map, in GameMap's order.
	/// </summary>
	public tk2dSpriteCollectionData[] m_fishSpriteCollections;

	/// <summary>
	/// The weapon that the player plays with.
	/// </summary>
	public GlobalDefination.PowerType PowerType { get; set; }

	// The weapons, utilities and maps whose rank lies above _from and at or below _to: those that a
	// level-up from _from to _to unlocks.
	public GlobalDefination.PowerType[] CheckPowerTypeUnlockByLevelRange(int _from, int _to)
	{
		return System.Array.ConvertAll(System.Array.FindAll(MonoSingleton<ShopSystem>.Instance.WeaponShopItemDatas, d => d.level > _from && d.level <= _to), d => d.type);
	}

	public GlobalDefination.ShopUtility[] CheckShopUtilityTypeUnlockByLevelRange(int _from, int _to)
	{
		return System.Array.ConvertAll(System.Array.FindAll(MonoSingleton<ShopSystem>.Instance.UtilityShopItemDatas, d => d.level > _from && d.level <= _to), d => d.type);
	}

	public GlobalDefination.GameMap[] CheckGameMapTypeUnlockByLevelRange(int _from, int _to)
	{
		return System.Array.FindAll((GlobalDefination.GameMap[])System.Enum.GetValues(typeof(GlobalDefination.GameMap)), map =>
		{
			ShopMapData data = MonoSingleton<ShopSystem>.Instance.getMapDataFromType(map);
			return data != null && data.level > _from && data.level <= _to;
		});
	}

	/// <summary>
	/// What the premium double coin multiplies a round's gold by: DOUBLE_COIN once bought, else 1.
	/// </summary>
	public int GetPremiumDoubleCoinValue()
	{
		return GameDataManager.PremiumDoubleCoin == GlobalDefination.PremiumRewardDoubleCoin.DOUBLE ? GlobalDefination.DOUBLE_COIN : 1;
	}

	public string getLeaderboardIdentifier(GlobalDefination.GameMap _map)
	{
		return "YOUR_" + _map + "_LEADERBOARD_ID";
	}

	public tk2dSpriteCollectionData getFishSpriteCollectionByMap(GlobalDefination.GameMap _map)
	{
		return m_fishSpriteCollections[(int)_map];
	}

	public bool CheckIsRecoverFeatureUnlock()
	{
		return GameDataManager.PlayerLevel >= m_recoverUnlockLevel;
	}
}
