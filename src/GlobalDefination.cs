/*
 * Holds shared enums, callback delegate types and tuning values, with no logic of its own. Enum
 * ordinals follow declaration order, and consts are copied into each reader at compile time. The
 * static readonly arrays fix only the array reference, so their elements can still be overwritten
 * at runtime.
 */
using UnityEngine;

/// <summary>
/// Game-wide enums, delegates and constants.
/// </summary>
public class GlobalDefination
{
	/// <summary>
	/// The first four scenes share names and ordinals 0 to 3 with GameMap, so casting between the
	/// two lines up only for those. GameMap's JOURNEY (4) and TUTORIAL (5) would land on MAIN_MENU
	/// and LOADING instead.
	/// </summary>
	public enum GameScene
	{
		HAZARD,
		FROZEN,
		CORALBAY,
		BLUEHOLE,
		MAIN_MENU,
		LOADING,
		SHOP,
		COLLECTION,
		BOOST_MENU,
		SPLASHSCREEN,
		CREDIT,
		JOURNEY,
		SPLASHSCREEN_LOADING,
		TUTORIAL,
		FISH_TEST
	}

	/// <summary>
	/// NONE is ordinal 9, after the nine weapon values, so a loop below 9 covers only weapons.
	/// </summary>
	public enum PowerType
	{
		SPIKE,
		SPIN_BLADE,
		SIDE_BLADE,
		ROLLING_GUN,
		ROCKET_LAUNCHER,
		EXPLODER,
		NINJA_DART,
		WING_BOOM,
		SAW,
		NONE
	}

	/// <summary>
	/// LEVEL_1 to LEVEL_5 are ordinals 0 to 4, so a level's number is its ordinal plus one. NONE
	/// (5) and LOCKED (6) compare greater than any real level.
	/// </summary>
	public enum PowerLevel
	{
		LEVEL_1,
		LEVEL_2,
		LEVEL_3,
		LEVEL_4,
		LEVEL_5,
		NONE,
		LOCKED
	}

	public enum TailLevel
	{
		TAIL_1,
		TAIL_2,
		TAIL_3,
		TAIL_4,
		TAIL_5,
		TAIL_6,
		TAIL_7,
		NONE
	}

	public enum PlayerPlayMode
	{
		DIVE,
		FLOAT,
		FINISH,
		START,
		NONE,
		ON_FISH_COLLIDE,
		SPEED_BURST,
		PENDING_START
	}

	public enum WallType
	{
		NORMAL,
		SPIKER,
		TELEPORT
	}

	/// <summary>
	/// LOCK_COMINGSOON takes ordinal 0, so LOCK_1 through LOCK_8 have ordinals equal to their
	/// numbers.
	/// </summary>
	public enum JourneyLevelLock
	{
		LOCK_COMINGSOON,
		LOCK_1,
		LOCK_2,
		LOCK_3,
		LOCK_4,
		LOCK_5,
		LOCK_6,
		LOCK_7,
		LOCK_8
	}

	public enum PremiumShopItemType
	{
		GEM,
		COIN,
		DOUBLE_COIN,
		ENERGY_CAP
	}

	public enum PremiumRewardDoubleCoin
	{
		NONE,
		DOUBLE
	}

	/// <summary>
	/// NONE sits at ordinal 2, between the currency pages and the item pages, so WEAPON is 3 and
	/// UTILITY is 4.
	/// </summary>
	public enum ShopSelectionPage
	{
		GEM,
		COIN,
		NONE,
		WEAPON,
		UTILITY
	}

	public enum ShopUtility
	{
		ENGINE,
		BURST_TANK,
		FLASH_LIGHT
	}

	public enum GameMapLevel
	{
		UNLOCKED,
		LOCKED,
		NEW
	}

	public enum PopUpMethod
	{
		MOVE_TOP_CENTER,
		MOVE,
		FADE,
		DIRECT
	}

	public enum PopInsertType
	{
		IMMEDIATE,
		QUEUE,
		RIGHT_AFTER_THIS
	}

	public enum GameMap
	{
		HAZARD,
		FROZEN,
		CORALBAY,
		BLUEHOLE,
		JOURNEY,
		TUTORIAL
	}

	public enum DailyMissionType
	{
		FISH,
		WEAPON,
		NONE
	}

	public enum FishRarity
	{
		COMMON,
		RARE,
		UNIQUE,
		SPECIAL
	}

	public enum MineBehaviorMode
	{
		ON_OBSTACLE_COLLIDE,
		NONE,
		ON_SHIELD_COLLIDE,
		ON_GHOST_EFFECT,
		ON_WALL_COLLIDE,
		ON_WALL_TELEPORT
	}

	public enum MissionRewardType
	{
		GEM,
		COIN,
		LIFE
	}

	public enum FreeGoldType
	{
		RATE,
		FB_LIKE,
		TWITTER,
		UTUBE,
		VIDEO,
		FB_LOGIN,
		FB_INVITE
	}

	/// <summary>
	/// NONE is ordinal 0, so an unset field of this type reads as NONE.
	/// </summary>
	public enum JourneyPassType
	{
		NONE,
		FISH_NAME,
		FISH_TOTAL,
		COMBO,
		MEDUSA_NAME,
		MEDUSA_TOTAL,
		SAVE_FISH
	}

	/// <summary>
	/// Callback shapes; of these six, only onBoolReturnFunc returns a value, and the rest pass
	/// their results through parameters.
	/// </summary>
	public delegate void onVoidFunction();

	public delegate void onBoolFunction(bool _yes);

	public delegate bool onBoolReturnFunc();

	public delegate void onActionTime(float _time);

	public delegate void onVoidActionFunction(bool _result, string _error);

	public delegate void onGetTimeBack(bool _isSystemSync);

	/// <summary>
	/// Being const, the version values are compiled into every assembly that reads them, so
	/// changing one needs those readers rebuilt.
	/// </summary>
	public const string VERSION_NUMBER = "3.6.1";

	public const string DATA_VERSION_NUMBER = "5";

	public const int VERSION_CODE = 15;

	public const int PLAYER_RANKUP_REWARD = 500;

	public const int NORMAL_FISH_VALUE = 1;

	public const int NEW_SPECIES_FISH_VALUE = 300;

	public const float END_ADS_FREE_GOLD_RATE = 0.5f;

	public const int MASTER_HUNTER_LVL = 20;

	/// <summary>
	/// Twice LIMITED_OFFER_WINDOW_PERIOD: 172800 is 2 × 86400.
	/// </summary>
	public const double LIMITED_OFFER_TIME = 172800.0;

	public const double LIMITED_OFFER_WINDOW_PERIOD = 86400.0;

	public const string PARSE_ID = "YOUR_PARSE_APPLICATION_ID";

	public const string PARSE_DOTNETKEY = "YOUR_PARSE_DOTNET_KEY";

	public const int GEM_AMOUNT_REFILL = 3;

	/// <summary>
	/// The old life cap of 8 stays beside the current cap of 10, and the default cap of 5 is half
	/// the current one.
	/// </summary>
	public const int LIFE_MAX_CAP_OLD = 8;

	public const int LIFE_MAX_CAP = 10;

	public const int LIFE_DEDAULT_CAP = 5;

	/// <summary>
	/// 360 seconds is six minutes per life.
	/// </summary>
	public const int LIFE_REGENERATION_TIME_IN_SECONDS = 360;

	public const int DOUBLE_COIN = 2;

	public const int REVIVE_GEM_FACTOR = 1;

	public const int REVIVE_MAX_GEM = 10;

	/// <summary>
	/// MAX_COIN fits in an int, whose limit is 2147483647, while MAX_SCORE needs a long for its 15
	/// digits.
	/// </summary>
	public const int MAX_COIN = 999999999;

	public const int MAX_GEM = 9999;

	public const int MAX_LEVEL = 99;

	public const int SCORE_RANK_MUL = 10;

	public const long MAX_SCORE = 999999999999999L;

	public const float DAILY_MISSION_PROB_WEAPON = 0.5f;

	public const int DAILY_MISSION_MAX_COUNTER = 3;

	public const int MISSION_FISH_NUMBER = 4;

	/// <summary>
	/// Each free-item kind pairs a base with a range. The map range is four times its base (1440 to
	/// 360), the gift range three times (900 to 300) and the weapon range twice (720 to 360).
	/// </summary>
	public const float FREEITEM_MAP_NEXTTIMER_BASE = 360f;

	public const float FREEITEM_MAP_NEXTTIMER_RANGE = 1440f;

	public const float FREEITEM_GIFT_NEXTTIMER_BASE = 300f;

	public const float FREEITEM_GIFT_NEXTTIMER_RANGE = 900f;

	public const float FREEITEM_WEAPON_NEXTTIMER_BASE = 360f;

	public const float FREEITEM_WEAPON_NEXTTIMER_RANGE = 720f;

	public const int FREEITEM_COINREWARD_BASE = 1;

	public const int FREEITEM_COINREWARD_RANDOM = 8;

	public const int FREEITEM_COINREWARD_INTERVAL = 10;

	public const int FREEITEM_GIFTREWARD_BASE = 1;

	public const int FREEITEM_GIFTREWARD_RANDOM = 8;

	public const int FREEITEM_GIFTREWARD_INTERVAL = 10;

	public const int DAILY_WEAPON_MISSION_UNLOCKED_CRITERIA = 4;

	public const int DEFAULT_DAILY_WEAPON_KILL_AMOUNT = 500;

	public const int DEFAULT_DAILY_FISH_KILL_AMOUNT = 50;

	public const string DEFAULT_DAILY_MISSION_KILLED_FISH = "z1_C_001S";

	public const int COLLECTION_REWARD_MAX_STAR = 5;

	public const int COLLECTION_COMMON_BASE = 300;

	public const int COLLECTION_RARE_BASE = 4;

	public const int COLLECTION_UNIQUE_BASE = 3;

	public const int COLLECTION_SPECIAL_BASE = 2;

	public const int COLLECTION_REWARD_COMMON_BASE = 100;

	public const int COLLECTION_REWARD_RUS_BASE = 150;

	/// <summary>
	/// The permission arrays can't be replaced but their entries can; FB_WRITE_PERMS holds no
	/// entries at all.
	/// </summary>
	public static readonly string[] FB_READ_PERMS = new string[1] { "user_friends" };

	public static readonly string[] FB_WRITE_PERMS = new string[0];

	/// <summary>
	/// Three entries, the same count as DAILY_MISSION_MAX_COUNTER's value of 3, with index 1 as the
	/// neutral 1.0.
	/// </summary>
	public static readonly float[] DAILY_MISSION_MULTIPLIER = new float[3] { 0.5f, 1f, 1.5f };

	public const string UI_COIN_ICON = "ui_goldicon";

	public const string UI_GEM_ICON = "ui_gemicon";

	public const string UI_LIFE_ICON = "ui_lifeicon";

	public const string RATE_US_PREF_KEY = "R_U_Key";

	public const int FB_INVITE_COUNT = 10;

	public const int FREE_GOLD_FB_LIKE = 1500;

	public const int FREE_GOLD_TWITTER = 1500;

	public const int FREE_GOLD_UTUBE = 1500;

	public const int FREE_GOLD_FB_LOGIN = 2000;

	public const int FREE_GOLD_FB_INVITE = 10000;

	public const int FREE_GOLD_VIDEO_BASE = 200;

	public const int FREE_GOLD_VIDEO_RANDOM = 601;

	public const int FREE_LIFE_AMOUNT = 1;

	public const int FREE_LIFE_REFILL_LIMIT = 1;

	/// <summary>
	/// Unlike its const neighbours, FREE_GOLD_RATE is a mutable static, so it can be changed at
	/// runtime and starts at 5000 on each launch.
	/// </summary>
	public static int FREE_GOLD_RATE = 5000;

	public const int MAX_CARD_CAP = 99;

	public const int CONVERT_PRICE = 500;

	public const float ACTIVE_CARD_TIMER = 600f;

	public const int SELL_BASIC_PRICE = 10;

	public const int SELL_ACTIVE_MUL = 3;

	public const int CARD_ACTIVATE_RANK = 3;

	/// <summary>
	/// Twenty-six entries rising by 100, so entry i is 500 + 100 × i; for example, index 10 is 1500
	/// and index 25 is 3000.
	/// </summary>
	public static readonly int[] ROBOT_GOLD_REWARDS = new int[26]
	{
		500, 600, 700, 800, 900, 1000, 1100, 1200, 1300, 1400,
		1500, 1600, 1700, 1800, 1900, 2000, 2100, 2200, 2300, 2400,
		2500, 2600, 2700, 2800, 2900, 3000
	};

	/// <summary>
	/// Gem and chip rewards step up by one every two entries; for example, chip indices 4 and 5
	/// both give 3.
	/// </summary>
	public static readonly int[] ROBOT_GEM_REWARDS = new int[6] { 1, 1, 2, 2, 3, 3 };

	public static readonly int[] ROBOT_CHIPS_REWARDS = new int[10] { 1, 1, 2, 2, 3, 3, 4, 4, 5, 5 };

	/// <summary>
	/// Each collection table has six entries, indices 0 to 5, which is one more than the five-star
	/// cap, and its last two values are equal. The reward table doubles per step (1, 2, 4, 8, 16)
	/// and then holds at 16.
	/// </summary>
	public static readonly int[] COLLECTION_COMMON_MULTIPLIER = new int[6] { 1, 10, 40, 80, 160, 160 };

	public static readonly int[] COLLECTION_RUS_MULTIPLIER = new int[6] { 1, 10, 30, 60, 120, 120 };

	public static readonly int[] COLLECTION_REWARD_MULTIPLIER = new int[6] { 1, 2, 4, 8, 16, 16 };

	public const string NOTIFICATION_KEY = "reward";

	public const int NOTIFICATION_WAIT_TIME = 172800;

	public const int NOTIFICATION_POPUP_HOUR = 19;

	public const int NOTIFICATION_POPUP_MIN = 30;

	public const int NOTIFICATION_NOTIFYID_REWARD = 1;

	public const int NOTIFICATION_REWARD_BASE = 200;

	public const int NOTIFICATION_REWARD_RANDOM = 601;

	/// <summary>
	/// Bounce factors rise from normal to spike to weapon: 1.1, 1.2 and 1.4.
	/// </summary>
	public const float WALL_NORMAL_BOUNCE = 1.1f;

	public const float WALL_SPIKE_BOUNCE = 1.2f;

	public const float WALL_WEAPON_BOUNCE = 1.4f;

	public const string GA_KEY = "YOUR_GOOGLE_ANALYTICS_ID";

	public const string INTERTITIALS_ID = "YOUR_ADMOB_INTERSTITIAL_ID";

	public const string CB_ID = "YOUR_CHARTBOOST_APP_ID";

	public const string CB_SIGN = "YOUR_CHARTBOOST_APP_SIGNATURE";

	public const int ADS_COUNT = 3;

	public const string ACAPPID = "YOUR_ADCOLONY_APP_ID";

	public const string ACZONEID = "YOUR_ADCOLONY_ZONE_ID";

	public const string ACLIFEZONEID = "YOUR_ADCOLONY_LIFE_ZONE_ID";

	public const string ACCHIPSZONEID = "YOUR_ADCOLONY_CHIPS_ZONE_ID";

	public const string GLOBAL_LEADERBOARD_SCORE = "YOUR_SCORE_LEADERBOARD_ID";

	public const string GLOBAL_LEADERBOARD_DEPTH = "YOUR_DEPTH_LEADERBOARD_ID";

	public const string EVMEVAN_FB_PROFILE_ID = "100000000000001";

	public const string EVMEVAN_FB_PROFILE_LINK = "https://facebook.com/100000000000001";

	public const string EVMEVAN_TWITTER_PROFILE_LINK = "https://twitter.com/gamestudio_example";

	public const string EVMEVAN_YOUTUBE_PROFILE_LINK = "http://www.youtube.com/user/GameStudioExample";

	public const string APP_SHARE_LINK = "http://www.gamestudio.example/obmevel";

	public const string FB_SHARE_ICON_LINK = "http://gamestudio.example/obmevel/fb_icon_200.png";

	public const string APP_RATE_LINK = "market://details?id=com.example.obmevel";

	public const string SAVE_DATA = "MFSD";

	public const string FB_ID = "FB_ID";

	public const string FIELDNAME_SCORE = "score";

	public const string CLASSNAME_SCORE_APPEND = "_SCORE";

	public const string ASSET_PREFAB_FISH_PATH = "Prefab/InGame/Fish/FishJourney/{0}";

	public const string ASSET_PREFAB_OBSTACLE_PATH = "Prefab/InGame/Obstacle/{0}";

	public const string ASSET_PREFAB_WALL_PATH = "Prefab/InGame/Wall/{0}";

	public const string ASSET_PREFAB_JOURNEYITEM_PATH = "Prefab/InGame/JourneyItem/{0}";

	/// <summary>
	/// The level paths below take the level's number in {0}.
	/// </summary>
	public const int JOURNEY_MAX_LEVEL = 116;

	/// <summary>
	/// string.Format fills {0}; for example, LEVEL_SETTING_PATH with 3 gives
	/// GameData/Journey/Level/Level_3/levelsetting.
	/// </summary>
	public const string GENERAL_FISH_PATH = "GameData/Journey/Level/Level_{0}/general";

	public const string REGIONAL_FISH_PATH = "GameData/Journey/Level/Level_{0}/regional";

	public const string RARE_FISH_PATH = "GameData/Journey/Level/Level_{0}/rare";

	public const string UNIQUE_FISH_PATH = "GameData/Journey/Level/Level_{0}/unique";

	public const string BOSS_FISH_PATH = "GameData/Journey/Level/Level_{0}/boss";

	public const string OBSTACLE_FISH_PATH = "GameData/Journey/Level/Level_{0}/obstacle";

	public const string POWER_ITEM_PATH = "GameData/Journey/Level/Level_{0}/poweritem";

	public const string WALL_LEFT_PATH = "GameData/Journey/Level/Level_{0}/wallleft";

	public const string WALL_RIGHT_PATH = "GameData/Journey/Level/Level_{0}/wallright";

	public const string LEVEL_SETTING_PATH = "GameData/Journey/Level/Level_{0}/levelsetting";

	public const string JOURNEY_ITEM_PATH = "GameData/Journey/Level/Level_{0}/journeyitem";

	public const string LEVEL_BG_PATH = "Texture/zone_bg/{0}";

	public const string LEVEL_TOP_PATH = "Texture/sea_top/{0}";

	public const float JOURNEY_3_STAR = 3f;

	public const float JOURNEY_2_STAR = 2f;

	/// <summary>
	/// 25 is half of METER_PER_AREA's 50.
	/// </summary>
	public const float FIRST_SECTION_METER = 25f;

	public const float METER_PER_AREA = 50f;
}
