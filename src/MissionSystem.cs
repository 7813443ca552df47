/*
 * Tracks per-zone fish collection missions and a single rolling daily mission. Each of five map
 * zones holds lazily created mission data with one list of fish ids per rarity. The public methods
 * take a map and a rarity, pick the zone with a switch and hand off to a private overload that
 * works on that zone's lists. The daily mission is a record that GenerateDailyMission builds from
 * the player's unlocked mines or killed fish, and GetDailyMission replaces it when it is unset or
 * completed. AddDailyMission counts progress into it, GetIsDailyMissionDone marks it complete, and
 * ShowDailyMissionPopup queues a popup showing it and then clears its new flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class MissionSystem
{
	/// <summary>
	/// Backing fields for the five zones. The getters never return null: a null assigned through a
	/// setter is replaced by a fresh empty record on the next read.
	/// </summary>
	private MissionZoneData m_coralBayMission;
	private MissionZoneData m_hazardMission;
	private MissionZoneData m_frozenMission;
	private MissionZoneData m_blueholeMission;
	private MissionZoneData m_journeyMission;
	
	public MissionZoneData CoralBayMission
	{
		get 
		{
			if (m_coralBayMission == null)
			{
				m_coralBayMission = new MissionZoneData();
			}
			
			return m_coralBayMission;
		}
		set
		{
			m_coralBayMission = value;
		}
	}
	
	public MissionZoneData HazardMission
	{
		get 
		{
			if (m_hazardMission == null)
			{
				m_hazardMission = new MissionZoneData();
			}
			
			return m_hazardMission;
		}
		set
		{
			m_hazardMission = value;
		}
	}
	
	public MissionZoneData FrozenMission
	{
		get 
		{
			if (m_frozenMission == null)
			{
				m_frozenMission = new MissionZoneData();
			}
			
			return m_frozenMission;
		}
		set
		{
			m_frozenMission = value;
		}
	}
	
	public MissionZoneData BlueholeMission
	{
		get 
		{
			if (m_blueholeMission == null)
			{
				m_blueholeMission = new MissionZoneData();
			}
			
			return m_blueholeMission;
		}
		set
		{
			m_blueholeMission = value;
		}
	}
	
	
	public MissionZoneData JourneyMission
	{
		get
		{
			if(m_journeyMission == null)
			{
				m_journeyMission = new MissionZoneData();
			}
			
			return m_journeyMission;
		}
		
		set
		{
			m_journeyMission = value;
		}
	}
	
	/// <summary>
	/// Routes to the zone for the map; a map value outside the five cases is ignored.
	/// </summary>
	public void AddMissionFish(string fishId, GlobalDefination.GameMap map, GlobalDefination.FishRarity rarity)
	{
		switch(map)
		{
		case GlobalDefination.GameMap.CORALBAY:
			AddMissionFish(this.CoralBayMission, fishId, rarity);
			break;
			
		case GlobalDefination.GameMap.HAZARD:
			AddMissionFish(this.HazardMission, fishId, rarity);
			break;
			
		case GlobalDefination.GameMap.FROZEN:
			AddMissionFish(this.FrozenMission, fishId, rarity);
			break;
			
		case GlobalDefination.GameMap.BLUEHOLE:
			AddMissionFish(this.BlueholeMission, fishId, rarity);
			break;

		case GlobalDefination.GameMap.JOURNEY:
			AddMissionFish(this.JourneyMission, fishId, rarity);
			break;
		}
	}
	
	/// <summary>
	/// Adds the id only if it is absent, so each list holds distinct ids and the done check counts
	/// distinct fish. A rarity other than RARE, UNIQUE or SPECIAL is ignored.
	/// </summary>
	private void AddMissionFish(MissionZoneData zoneData, string fishId, GlobalDefination.FishRarity rarity)
	{
		switch(rarity)
		{
		case GlobalDefination.FishRarity.RARE:
			if (!zoneData.RareFish.Contains(fishId))
			{
				zoneData.RareFish.Add(fishId);
			}
			break;
			
		case GlobalDefination.FishRarity.UNIQUE:
			if (!zoneData.UniqueFish.Contains(fishId))
			{
				zoneData.UniqueFish.Add(fishId);
			}
			break;
			
		case GlobalDefination.FishRarity.SPECIAL:
			if (!zoneData.SpecialFish.Contains(fishId))
			{
				zoneData.SpecialFish.Add(fishId);
			}
			break;
		}
	}
	
	/// <summary>
	/// Returns a new array copied from the zone's list, so callers changing it don't touch the
	/// stored list. An unmatched map or rarity gives null.
	/// </summary>
	public string[] GetMissionFish(GlobalDefination.GameMap map, GlobalDefination.FishRarity rarity)
	{
		string[] fish = null;
		
		switch(map)
		{
		case GlobalDefination.GameMap.CORALBAY:
			fish = GetMission(this.CoralBayMission, rarity);
			break;
			
		case GlobalDefination.GameMap.HAZARD:
			fish = GetMission(this.HazardMission, rarity);
			break;
			
		case GlobalDefination.GameMap.FROZEN:
			fish = GetMission(this.FrozenMission, rarity);
			break;
			
		case GlobalDefination.GameMap.BLUEHOLE:
			fish = GetMission(this.BlueholeMission, rarity);
			break;

		case GlobalDefination.GameMap.JOURNEY:
			fish = GetMission(this.JourneyMission, rarity);
			break;
		}
		
		return fish;
	}
	
	private string[] GetMission(MissionZoneData zoneData, GlobalDefination.FishRarity rarity)
	{
		string[] fish = null;
		
		switch(rarity)
		{
		case GlobalDefination.FishRarity.RARE:
			fish = zoneData.RareFish.ToArray();
			break;
			
		case GlobalDefination.FishRarity.UNIQUE:
			fish = zoneData.UniqueFish.ToArray();
			break;
			
		case GlobalDefination.FishRarity.SPECIAL:
			fish = zoneData.SpecialFish.ToArray();
			break;
		}
		
		return fish;
	}
	
	public bool GetIsMissionDone(GlobalDefination.GameMap map, GlobalDefination.FishRarity rarity)
	{
		bool isDone = false;
		
		switch(map)
		{
		case GlobalDefination.GameMap.CORALBAY:
			isDone = GetIsMissionDone(this.CoralBayMission, rarity);
			break;
			
		case GlobalDefination.GameMap.HAZARD:
			isDone = GetIsMissionDone(this.HazardMission, rarity);
			break;
			
		case GlobalDefination.GameMap.FROZEN:
			isDone = GetIsMissionDone(this.FrozenMission, rarity);
			break;
			
		case GlobalDefination.GameMap.BLUEHOLE:
			isDone = GetIsMissionDone(this.BlueholeMission, rarity);
			break;

		case GlobalDefination.GameMap.JOURNEY:
			isDone = GetIsMissionDone(this.JourneyMission, rarity);
			break;
		}
		
		return isDone;
	}
	
	/// <summary>
	/// A rarity mission counts as done once its list holds at least 4 distinct ids: 3 ids gives
	/// false and a fourth gives true. Any other rarity always gives false.
	/// </summary>
	private bool GetIsMissionDone(MissionZoneData zoneData, GlobalDefination.FishRarity rarity)
	{
		bool isDone = false;
		
		switch(rarity)
		{
		case GlobalDefination.FishRarity.RARE:
			if (zoneData.RareFish.Count >= 4)
			{
				isDone = true;
			}
			break;
			
		case GlobalDefination.FishRarity.UNIQUE:
			if (zoneData.UniqueFish.Count >= 4)
			{
				isDone = true;
			}
			break;
			
		case GlobalDefination.FishRarity.SPECIAL:
			if (zoneData.SpecialFish.Count >= 4)
			{
				isDone = true;
			}
			break;
		}
		
		return isDone;
	}
	
	public void ResetMission(GlobalDefination.GameMap map, GlobalDefination.FishRarity rarity)
	{
		switch(map)
		{
		case GlobalDefination.GameMap.CORALBAY:
			ResetMission(this.CoralBayMission, rarity);
			break;
			
		case GlobalDefination.GameMap.HAZARD:
			ResetMission(this.HazardMission, rarity);
			break;
			
		case GlobalDefination.GameMap.FROZEN:
			ResetMission(this.FrozenMission, rarity);
			break;
			
		case GlobalDefination.GameMap.BLUEHOLE:
			ResetMission(this.BlueholeMission, rarity);
			break;

		case GlobalDefination.GameMap.JOURNEY:
			ResetMission(this.JourneyMission, rarity);
			break;
		}
	}
	
	/// <summary>
	/// Clears only the one rarity list of this zone, leaving its other lists and every other zone
	/// as they are.
	/// </summary>
	private void ResetMission(MissionZoneData zoneData, GlobalDefination.FishRarity rarity)
	{
		switch(rarity)
		{
		case GlobalDefination.FishRarity.RARE:
			zoneData.RareFish.Clear();
			break;
			
		case GlobalDefination.FishRarity.UNIQUE:
			zoneData.UniqueFish.Clear();
			break;
			
		case GlobalDefination.FishRarity.SPECIAL:
			zoneData.SpecialFish.Clear();
			break;
		}
	}

	/// <summary>
	/// Lazily created like the zone data; GetDailyMission generates a mission whenever this
	/// record's type is NONE.
	/// </summary>
	private DailyMissionRecord m_dailyMissionData;
	public DailyMissionRecord DailyMissionData
	{
		get
		{
			if (m_dailyMissionData == null)
			{
				m_dailyMissionData = new DailyMissionRecord();
			}
			return m_dailyMissionData;
		}
		set
		{
			m_dailyMissionData = value;
		}
	}
	
	/// <summary>
	/// Builds a fresh record without storing it. _currentCount is the finished mission's count, so
	/// the new one gets count+1; the default -1 gives 0 for the first mission of a chain.
	/// </summary>
	public DailyMissionRecord GenerateDailyMission(int _currentCount)
	{
		DailyMissionRecord _newDailyMission = new DailyMissionRecord();
		_newDailyMission.m_questCount = _currentCount+1;
		int _randomIntPosition = 0;
		_newDailyMission.m_type = GlobalDefination.DailyMissionType.FISH;
		
		List<MineData> _availableMines = new List<MineData>();
		// Roughly half the time tries a weapon mission, but falls back to FISH unless at least 4
		// mines are unlocked. This also guarantees _availableMines is nonempty before the weapon
		// branch indexes it.
		if (UnityEngine.Random.Range(0.0f, 1.0f) > 0.5f)
		{
			_newDailyMission.m_type = GlobalDefination.DailyMissionType.WEAPON;
			MineData[] _allMines = GameDataManager.MineDataList.ToArray();
			for (int i=0; i<_allMines.Length; i++)
			{
				if (_allMines[i].Level != GlobalDefination.PowerLevel.LOCKED)
				{
					_availableMines.Add(_allMines[i]);
				}
			}
			if (_availableMines.Count < 4)
			{
				_newDailyMission.m_type = GlobalDefination.DailyMissionType.FISH;
			}
		}
		
		_newDailyMission.m_currentTargetCount = 0;
		switch(_newDailyMission.m_type) 
		{
		case GlobalDefination.DailyMissionType.FISH:
		{		
			List<GlobalDefination.GameMap> _gameMapLists = new List<GlobalDefination.GameMap>() ;
			List<FishData> _fishDataLists = new List<FishData>();
			// Collects fish from the four regular zones only, with JOURNEY left out. The two lists
			// stay parallel, so one random index picks both the fish and its map.
			AddGenerateMissionFish(_gameMapLists, _fishDataLists, GlobalDefination.GameMap.CORALBAY);
			AddGenerateMissionFish(_gameMapLists, _fishDataLists, GlobalDefination.GameMap.HAZARD);
			AddGenerateMissionFish(_gameMapLists, _fishDataLists, GlobalDefination.GameMap.FROZEN);
			AddGenerateMissionFish(_gameMapLists, _fishDataLists, GlobalDefination.GameMap.BLUEHOLE);
			
			string _newFish = string.Empty;
			GlobalDefination.GameMap _newFishMap = GlobalDefination.GameMap.CORALBAY;	
			
			// Fallback when the player has no kill data for any normal fish: a fixed fish id on
			// CORALBAY with a target of 50.
			if (_fishDataLists.Count <= 0)
			{
				Debug.LogWarning("This case wont happen unless you have zero fish on collection!!!!");
				_newFish = "z1_C_001S";
				_newFishMap = GlobalDefination.GameMap.CORALBAY;
				_newDailyMission.m_killTargetCount = 50;
			}
			else
			{
				_randomIntPosition = UnityEngine.Random.Range(0, _fishDataLists.Count);
				_newFish = _fishDataLists[_randomIntPosition].sprite_name;
				_newFishMap = _gameMapLists[_randomIntPosition];
				// Integer Random.Range excludes its maximum, hence the +1 that makes the fish's
				// max amount reachable; a min of 20 and a max of 30 give 20 to 30.
				_newDailyMission.m_killTargetCount = UnityEngine.Random.Range(_fishDataLists[_randomIntPosition].mission_kill_amount_min, _fishDataLists[_randomIntPosition].mission_kill_amount_max+1);
			}
			
			_newDailyMission.m_fishTypeForFishMission = _newFish; 
			_newDailyMission.m_gameMapForFishMission = _newFishMap; 
			break;
		}
		case GlobalDefination.DailyMissionType.WEAPON:
		{
			// The 500 is overwritten on every path below. A mine of type NONE, or a level outside
			// 1 to 5, gets 500 to 1000. Each level from 1 to 5 gets a band of 500 starting at
			// 1000, so LEVEL_3 gives 2000 to 2500 inclusive.
			_newDailyMission.m_killTargetCount = 500;
			_randomIntPosition = UnityEngine.Random.Range(0, _availableMines.Count);
			_newDailyMission.m_powerTypeForWeaponMission = _availableMines[_randomIntPosition].Type;
			if (_newDailyMission.m_powerTypeForWeaponMission == GlobalDefination.PowerType.NONE)
			{
				_newDailyMission.m_killTargetCount = UnityEngine.Random.Range(500,1001);
			}
			else
			{
				switch(_availableMines[_randomIntPosition].Level)
				{
				case GlobalDefination.PowerLevel.LEVEL_1:
					_newDailyMission.m_killTargetCount = UnityEngine.Random.Range(1000,1501);
					break;
				case GlobalDefination.PowerLevel.LEVEL_2:
					_newDailyMission.m_killTargetCount = UnityEngine.Random.Range(1500,2001);
					break;
				case GlobalDefination.PowerLevel.LEVEL_3:
					_newDailyMission.m_killTargetCount = UnityEngine.Random.Range(2000,2501);
					break;
				case GlobalDefination.PowerLevel.LEVEL_4:
					_newDailyMission.m_killTargetCount = UnityEngine.Random.Range(2500,3001);
					break;
				case GlobalDefination.PowerLevel.LEVEL_5:
					_newDailyMission.m_killTargetCount = UnityEngine.Random.Range(3000,3501);
					break;
				default:
					_newDailyMission.m_killTargetCount = UnityEngine.Random.Range(500,1001);
					break;
				}
			}
			break;
		}
		}
		
		// Scales the base target by the multiplier entry for this quest count and truncates toward
		// zero; if that entry were 1.5, a base of 1333 would give 1999.
		_newDailyMission.m_killTargetCount = (int)(_newDailyMission.m_killTargetCount*GlobalDefination.DAILY_MISSION_MULTIPLIER[_newDailyMission.m_questCount]);
		_newDailyMission.m_isNew = true;
		_newDailyMission.m_isCompleted = false;
		
		// The mission expires at the next local midnight. The start is stored as a ToBinary string
		// of the UTC time, and the max time is the seconds left until midnight; a mission
		// generated at 18:00 local gets 21600.
		System.DateTime _nowDate = System.DateTime.UtcNow;
		System.DateTime _maxDate = DateTime.Today.AddDays(1).ToUniversalTime();
		
		_newDailyMission.m_missionStartTime = _nowDate.ToBinary().ToString();
		_newDailyMission.m_missionMaxTime = (float)_maxDate.Subtract(_nowDate).TotalSeconds;
		
		return _newDailyMission;
	}
	
	/// <summary>
	/// Appends every fish that has kill data in the map and is NORMAL in the zone's fish data; ids
	/// missing from the zone data are skipped. Each match adds the map and the fish at the same
	/// index of the two lists.
	/// </summary>
	private void AddGenerateMissionFish(List<GlobalDefination.GameMap> gameMaps, List<FishData> fishDataLists, GlobalDefination.GameMap gameMap)
	{
		Dictionary<string, FishData> _allFishInTheMap = FishManager.Instance.getZoneFishData(gameMap);
		Dictionary<string, FishCollection> _collectedFishInTheMap = GameDataManager.getFishKillDataFromMap(gameMap);

		for(int i=0; i<_collectedFishInTheMap.Count; i++)
		{
			string _fishName = _collectedFishInTheMap.Keys.ElementAt(i);
			if (_allFishInTheMap.ContainsKey(_fishName))
			{
				if (_allFishInTheMap[_fishName].type == GlobalDefination.FishType.NORMAL)
				{
					gameMaps.Add(gameMap);
					fishDataLists.Add(_allFishInTheMap[_fishName]);
				}
			}
		}
	}
	
	/// <summary>
	/// Replaces the stored mission outright; the default -1 starts a new chain at quest count 0.
	/// </summary>
	public void GenerateNewDailyMission(int _currentCount = -1)
	{
        DailyMissionData = GenerateDailyMission(_currentCount);
    }
	
	/// <summary>
	/// Generates a first mission when none is set, and after a completed mission chains a new one
	/// with the next quest count. Traced, the counts go 0, 1, 2. GetIsDailyMissionDone then raises
	/// a completed count 2 to 3, so the completed third mission is no longer replaced here.
	/// </summary>
	public DailyMissionRecord GetDailyMission()
	{
		DailyMissionRecord _dailyMission = DailyMissionData;
		if (_dailyMission.m_type == GlobalDefination.DailyMissionType.NONE)
		{
			DailyMissionData = GenerateDailyMission(-1);
		}
		else if (_dailyMission.m_isCompleted && _dailyMission.m_questCount < 3) 
		{
			DailyMissionData = GenerateDailyMission(_dailyMission.m_questCount);
		}

		return DailyMissionData;
	}
	
	/// <summary>
	/// Adds progress without checking for completion; only GetIsDailyMissionDone sets the completed
	/// flag.
	/// </summary>
	public void AddDailyMission(int _amount)
	{
		DailyMissionData.m_currentTargetCount += _amount;
	}
	
	/// <summary>
	/// Has side effects: on reaching the target it sets m_isCompleted and raises a count of 2 to 3,
	/// which stops GetDailyMission from chaining more. With a target of 500, progress of 500
	/// returns true and 499 returns false.
	/// </summary>
	public bool GetIsDailyMissionDone()
	{
		DailyMissionRecord _dailyMission = DailyMissionData;
		if (_dailyMission.m_currentTargetCount >= _dailyMission.m_killTargetCount)
		{
			_dailyMission.m_isCompleted = true;
			if (_dailyMission.m_questCount == 2)
			{
				_dailyMission.m_questCount++;
			}
			return true;
		}
		else
		{
			return false;
		}
	}
	
	/// <summary>
	/// Only reads the stored flag; unlike GetIsDailyMissionDone, it never compares progress with
	/// the target.
	/// </summary>
	public bool GetIsDailyMissionCompletedOnPreviousGame()
	{
		return DailyMissionData.m_isCompleted;
	}

	/// <summary>
	/// Queues the daily quest popup and fills it from the record held by GameDataManager.Mission,
	/// using the fish or the weapon overload by mission type. isRewardType also sets four drawers,
	/// and any other type leaves the popup unfilled.
	/// </summary>
	public void ShowDailyMissionPopup(bool isRewardType = false, bool showCompleted = true)
	{
		DailyQuest _dailyPop = MissionPopupSystem.Instance.OpenPop(MissionPopupSystem.MissionWindowType.DAILY_QUEST, GlobalDefination.PopInsertType.QUEUE, UnlockSystem.UnlockPopupMethod.TOP_TO_CENTER) as DailyQuest;

		DailyMissionRecord _dailyMissionData = GameDataManager.Mission.DailyMissionData;
		switch(_dailyMissionData.m_type) 
		{
			case GlobalDefination.DailyMissionType.FISH:
				_dailyPop.SetContent(
					_dailyMissionData.m_questCount, _dailyMissionData.m_isNew, _dailyMissionData.m_gameMapForFishMission, _dailyMissionData.m_fishTypeForFishMission, 
					_dailyMissionData.m_missionStartTime, _dailyMissionData.m_missionMaxTime, _dailyMissionData.m_currentTargetCount, _dailyMissionData.m_killTargetCount, 
					showCompleted);
				if (isRewardType)
				{
					_dailyPop.InitNumberOfDrawer(MissionDrawerController.DrawerType.FOUR);
				}
				break;
			case GlobalDefination.DailyMissionType.WEAPON:
				_dailyPop.SetContent(
					_dailyMissionData.m_questCount, _dailyMissionData.m_isNew, _dailyMissionData.m_powerTypeForWeaponMission,
					_dailyMissionData.m_missionStartTime, _dailyMissionData.m_missionMaxTime, _dailyMissionData.m_currentTargetCount, _dailyMissionData.m_killTargetCount, 
					showCompleted);
				if (isRewardType)
				{
					_dailyPop.InitNumberOfDrawer(MissionDrawerController.DrawerType.FOUR);
				}
				break;
		}

		// Cleared after the content is set, so only the first popup shown for a mission passes
		// isNew as true.
		_dailyMissionData.m_isNew = false;
	}
}
