using UnityEngine;

/// <summary>
/// Runs a level: starts the dive with the depth background and the clouds, and ends them when the
/// round is finished. Its depth scale turns meters into world units, measured down from the start
/// height.
/// </summary>
public class LevelControlManager : MonoSingleton<LevelControlManager>
{
	/// <summary>
	/// World units for one meter of depth.
	/// </summary>
	public const float PIXEL_PER_METER = 0.1f;

	/// <summary>
	/// Height of the player's mine when a level starts.
	/// </summary>
	public static float m_startPosY = 0f;

	/// <summary>
	/// The depth of this level in meters, as the map sets it.
	/// </summary>
	public float m_maxMeter = 1000f;

	protected CloudController m_clouds;

	void Start()
	{
		MonoSingleton<PlayerControlSystem>.Instance.m_onChangedMode += onChangedMode;
		Singleton<BackgroundColorControl>.Instance.StartGame();
		m_clouds = FindObjectOfType<CloudController>();
		if(m_clouds != null)
		{
			m_clouds.startCloudAnimation();
		}
		startCards();
		MonoSingleton<PlayerControlSystem>.Instance.setPlayMode(GlobalDefination.PlayerPlayMode.DIVE);
	}

	void onChangedMode(GlobalDefination.PlayerPlayMode _mode, bool _isBurst)
	{
		recordRound(_mode);
		if(_mode == GlobalDefination.PlayerPlayMode.FINISH)
		{
			Singleton<BackgroundColorControl>.Instance.endGame();
			if(m_clouds != null)
			{
				m_clouds.stopCloudAnimation();
			}
		}
	}

	public static float GET_PIXEL_BY_METER(float _meter)
	{
		return _meter * PIXEL_PER_METER;
	}

	public float MaxLevelHeight
	{
		get { return GET_PIXEL_BY_METER(m_maxMeter); }
	}

	public ComboSystem m_comboSystem;

	/// <summary>
	/// A round starts with new round data and the powers of the cards chosen for it; the tutorial
	/// has its own.
	/// </summary>
	void startCards()
	{
		GameDataManager.DataCurrentGame = new CurrentGameData();
		CardSystem cards = MonoSingleton<CardSystem>.Instance;
		cards.InitGame();
		if(GameSystem.Instance.CurrentScene == GlobalDefination.GameScene.TUTORIAL)
		{
			cards.CreateTutorialPower();
		}
		else
		{
			cards.CreatePower();
		}
	}

	/// <summary>
	/// The level's pause button: the round stops under the pause popup (the journey's shows the
	/// level's goal too). A popup on screen keeps the button from being touched, but the "3, 2, 1"
	/// after one does not.
	/// </summary>
	public void onPauseClicked()
	{
		if(PopupSystem.Instance.HasAnyPopAppear())
		{
			return;
		}
		PopupSystem.Instance.OpenPop(GameSystem.Instance.CurrentScene == GlobalDefination.GameScene.JOURNEY ? PopupSystem.PopupWindowType.JOURNEY_PAUSE : PopupSystem.PopupWindowType.PAUSED,
			GlobalDefination.PopInsertType.IMMEDIATE, GlobalDefination.PopUpMethod.MOVE_TOP_CENTER);
	}

	/// <summary>
	/// The round's record: where the mine turns back up is the depth reached; back at the top, the
	/// end-of-round screen opens over a map's level, and a journey round's score is kept as its level's
	/// best when it beats it (the journey and the tutorial end their own way).
	/// </summary>
	void recordRound(GlobalDefination.PlayerPlayMode _mode)
	{
		if(_mode == GlobalDefination.PlayerPlayMode.FLOAT)
		{
			float depth = m_startPosY - MonoSingleton<PlayerControlSystem>.Instance.m_transform.localPosition.y;
			GameDataManager.DataCurrentGame.setDepthMeterReachCurrentGame(Mathf.RoundToInt(depth / PIXEL_PER_METER));
		}
		else if(_mode == GlobalDefination.PlayerPlayMode.FINISH && (int)GameSystem.Instance.CurrentScene <= (int)GlobalDefination.GameScene.BLUEHOLE)
		{
			PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.END_GAME, GlobalDefination.PopInsertType.QUEUE, GlobalDefination.PopUpMethod.MOVE_TOP_CENTER);
		}
		else if(_mode == GlobalDefination.PlayerPlayMode.FINISH && GameSystem.Instance.CurrentScene == GlobalDefination.GameScene.JOURNEY)
		{
			MonoSingleton<JourneySystem>.Instance.setBestScore(MonoSingleton<JourneySystem>.Instance.CurrentLevel, GameDataManager.DataCurrentGame.GameScoreCurrentGame,
				GameSystem.Instance.PowerType, (string[])MonoSingleton<CardSystem>.Instance.m_usedCards.Clone());
		}
	}
}
