using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's fish catalogue per map and its power items (GameData/Fish), and the player's
/// collection progress over them: a map's set is complete once every fish of it has been killed,
/// which gives the map's power item. The kills themselves are kept by GameDataManager. Kept across
/// scene loads.
/// </summary>
public class FishManager : MonoSingleton<FishManager>
{
	private const string DATA_PATH = "GameData/Fish/";

	private Dictionary<GlobalDefination.GameMap, Dictionary<string, FishData>> m_zoneFishDatas;
	private PowerItemData[] m_powerItemDatas;

	protected override void init()
	{
		DontDestroyOnLoad(gameObject);
		m_zoneFishDatas = new Dictionary<GlobalDefination.GameMap, Dictionary<string, FishData>>();
		foreach(GlobalDefination.GameMap map in Enum.GetValues(typeof(GlobalDefination.GameMap)))
		{
			var fishes = new Dictionary<string, FishData>();
			// Maps without fish of their own (the journey, the tutorial) have no catalogue.
			TextAsset asset = Resources.Load<TextAsset>(DATA_PATH + map.ToString());
			if(asset != null)
			{
				foreach(FishData fish in Util.readData<FishData>(asset.text))
					fishes[fish.sprite_name] = fish;
			}
			m_zoneFishDatas[map] = fishes;
		}
		m_powerItemDatas = Util.readData<PowerItemData>(Resources.Load<TextAsset>(DATA_PATH + "poweritem").text);
	}

	/// <summary>
	/// The map's fish by sprite name, in catalogue order.
	/// </summary>
	public Dictionary<string, FishData> getZoneFishData(GlobalDefination.GameMap _map)
	{
		return m_zoneFishDatas[_map];
	}

	public PowerItemData getPowerItemDataFromMap(GlobalDefination.GameMap _map)
	{
		return Array.Find(m_powerItemDatas, d => d.map == _map);
	}

	public bool isFishSetComplete(GlobalDefination.GameMap _map)
	{
		Dictionary<string, FishData> fishes = getZoneFishData(_map);
		Dictionary<string, FishCollection> kills = GameDataManager.getFishKillDataFromMap(_map);
		if(fishes.Count == 0)
			return false;
		foreach(string name in fishes.Keys)
		{
			if(!kills.ContainsKey(name))
				return false;
		}
		return true;
	}

	/// <summary>
	/// True once only: on the first check after the map's set is complete (the game then shows the
	/// zone's reward). The check is remembered in the saved data.
	/// </summary>
	public bool checkOnceCompleteGame(GlobalDefination.GameMap _map)
	{
		if(!isFishSetComplete(_map) || GameDataManager.getCollectionCompleteShown(_map))
			return false;
		GameDataManager.setCollectionCompleteShown(_map);
		return true;
	}

	/// <summary>
	/// The final rewards the player holds: the maps whose set is complete.
	/// </summary>
	public int TotalCollectionRewardCount
	{
		get
		{
			int count = 0;
			foreach(GlobalDefination.GameMap map in m_zoneFishDatas.Keys)
			{
				if(isFishSetComplete(map))
					count++;
			}
			return count;
		}
	}

	/// <summary>
	/// Records kills of a fish in the map of the catalogue that holds it, as the end of a game copies
	/// the game's kills; a fish no map holds is refused.
	/// </summary>
	public bool addFishKill(string _name, int _amount = 1)
	{
		foreach(KeyValuePair<GlobalDefination.GameMap, Dictionary<string, FishData>> zone in m_zoneFishDatas)
		{
			if(zone.Value.ContainsKey(_name))
			{
				GameDataManager.addFishKill(zone.Key, _name, _amount);
				return true;
			}
		}
		Debug.LogWarning("FishManager: no map has the fish " + _name);
		return false;
	}

	private const string ACHIEVEMENT_SENT_KEY = "COLLECTION_ACHIEVEMENT_SENT_";

	/// <summary>
	/// Once the map's set is complete, its achievement goes to the game service, once; while signed
	/// out it waits for a later round.
	/// </summary>
	public void checkSendAchievment(GlobalDefination.GameMap _map)
	{
		if(!isFishSetComplete(_map) || PlayerPrefs.GetInt(ACHIEVEMENT_SENT_KEY + _map, 0) == 1 || !GameAgent.Instance.getIsAuthenticated())
			return;
		GameAgent.Instance.submitAchievement("YOUR_" + _map + "_ACHIEVEMENT_ID");
		PlayerPrefs.SetInt(ACHIEVEMENT_SENT_KEY + _map, 1);
	}
}
