using UnityEngine;

/// <summary>
/// The player's mine in a level and its play mode: it dives at m_diveSpeed down to the level's depth,
/// then floats back up at m_floatSpeed, and the round is over when it is back at the start height.
/// The powers, the background and the shop buttons follow it through the members here.
/// </summary>
public class PlayerControlSystem : MonoSingleton<PlayerControlSystem>
{
	public delegate void onChangedModeFunction(GlobalDefination.PlayerPlayMode _mode, bool _isBurst);
	public delegate void onSizeChangedFunction(float _from, float _to, float _time);

	public onChangedModeFunction m_onChangedMode;
	public onSizeChangedFunction m_onSizeChanged;

	/// <summary>
	/// The mine, which moves; the system itself stays put.
	/// </summary>
	public Transform m_transform;
	public float m_diveSpeed = 3f;
	public float m_floatSpeed = 4f;

	protected GlobalDefination.PlayerPlayMode m_playMode = GlobalDefination.PlayerPlayMode.NONE;
	protected bool m_isBurst;

	public GlobalDefination.PlayerPlayMode CurrentPlayMode
	{
		get { return m_playMode; }
	}

	/// <summary>
	/// Vertical speed of the mine in world units per second: down while diving, up while floating.
	/// </summary>
	public float YSpeed
	{
		get
		{
			switch(m_playMode)
			{
			case GlobalDefination.PlayerPlayMode.DIVE:
				return -m_diveSpeed;
			case GlobalDefination.PlayerPlayMode.FLOAT:
				return m_floatSpeed;
			}
			return 0f;
		}
	}

	public void setPlayMode(GlobalDefination.PlayerPlayMode _mode)
	{
		m_playMode = _mode;
		if(m_onChangedMode != null)
		{
			m_onChangedMode(_mode, m_isBurst);
		}
	}

	void Update()
	{
		if(GameSystem.IsPaused || YSpeed == 0f)
		{
			return;
		}

		m_transform.Translate(0f, YSpeed * Time.deltaTime, 0f, Space.World);
		float depth = LevelControlManager.m_startPosY - m_transform.localPosition.y;
		if(m_playMode == GlobalDefination.PlayerPlayMode.DIVE && depth >= MonoSingleton<LevelControlManager>.Instance.MaxLevelHeight)
		{
			setPlayMode(GlobalDefination.PlayerPlayMode.FLOAT);
		}
		else if(m_playMode == GlobalDefination.PlayerPlayMode.FLOAT && depth <= 0f)
		{
			m_transform.SetLocalY(LevelControlManager.m_startPosY);
			setPlayMode(GlobalDefination.PlayerPlayMode.FINISH);
		}
	}

	/// <summary>
	/// The bank widgets' shop buttons in a level open the premium shop of the page set before.
	/// </summary>
	public void onClickShopButtons()
	{
		PopupSystem.Instance.OpenPop(GameSystem.ShopSelectionPaging == GlobalDefination.ShopSelectionPage.GEM ? PopupSystem.PopupWindowType.BUY_GEM : PopupSystem.PopupWindowType.BUY_COIN,
			GlobalDefination.PopInsertType.IMMEDIATE, GlobalDefination.PopUpMethod.MOVE_TOP_CENTER);
	}

	/// <summary>
	/// A wall weapon ends the dive: the mine turns back up.
	/// </summary>
	public void OnWallWeaponCollide(WallWeaponBehaviour _weapon)
	{
		if(m_playMode == GlobalDefination.PlayerPlayMode.DIVE)
		{
			setPlayMode(GlobalDefination.PlayerPlayMode.FLOAT);
		}
	}

	public PlayerCharacter m_playerChar;

	// The round's card powers, kept where the level reads them.
	public const float MINE_SIZE_TIME = 1f;
	public int m_shield;
	public float m_blasterRangeSize;
	public float m_launcher;
	public float m_mineSize = 1f;
	public float m_giantMineSize = 1f;
	public float m_burstPercent;
	public float m_burstSpeed;
	public float m_burstFuelTank;
	public float m_fuelRechargeRate;
	public float m_absorberRate;
	public bool m_mimicMedusa;
	public bool m_obstacleDestroyOnCollide;
	public bool m_bouncing;

	public void setShield(int _count) { m_shield = _count; }
	public void setBlasterRangeSize(float _size) { m_blasterRangeSize = _size; }
	public void setLauncher(float _power) { m_launcher = _power; }
	public void setBurstPercent(float _percent) { m_burstPercent = _percent; }
	public void addBurstSpeed(float _speed) { m_burstSpeed += _speed; }
	public void addBurstFuelTank(float _fuel) { m_burstFuelTank += _fuel; }
	public void setRechargable(float _rate) { m_fuelRechargeRate = _rate; }
	public void setAbsorberRate(float _rate) { m_absorberRate = _rate; }
	public void setMimicMedusa() { m_mimicMedusa = true; }
	public void setObstacleDestroyOnCollide() { m_obstacleDestroyOnCollide = true; }
	public void setBouncing() { m_bouncing = true; }

	/// <summary>
	/// The size that the mine takes in a burst.
	/// </summary>
	public void setGiantMineSize(float _size) { m_giantMineSize = _size; }

	/// <summary>
	/// The mine shrinks (or grows) to _size; what rides on it hears of the change.
	/// </summary>
	public void setTinyMineSize(float _size)
	{
		float from = m_mineSize;
		m_mineSize = _size;
		m_transform.GetComponent<MineSetup>().SetTweenScale(from, _size, MINE_SIZE_TIME);
		if(m_onSizeChanged != null)
		{
			m_onSizeChanged(from, _size, MINE_SIZE_TIME);
		}
	}

	/// <summary>
	/// The mine takes another look: _name is its body's sprite.
	/// </summary>
	public void resetSeaMine(string _name)
	{
		m_transform.GetComponent<MineSetup>().SetBodySprite(_name);
	}

	// The mark that shows where the mine is while the "3, 2, 1" counts down after a pause or a
	// revive.
	public GameObject m_mineIndicator;
	public int m_reviveCount;

	/// <summary>
	/// Asks the player to rate the game before going on to the scene: rating opens the store's page
	/// and is never asked again; either answer asks no more this session.
	/// </summary>
	public void showRateUs(GlobalDefination.GameScene _next)
	{
		GameSystem.Instance.m_rateUs = true;
		PopupAlertDialog dialog = PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.ALERT_DIALOG, GlobalDefination.PopInsertType.QUEUE, GlobalDefination.PopUpMethod.MOVE_TOP_CENTER) as PopupAlertDialog;
		dialog.SetTitle(Language.Get("POP_TITLE_RATE_US"));
		dialog.SetBody(Language.Get("POP_MSG_RATE_US"));
		dialog.SetButtonText(0, Language.Get("UI_RATE"));
		dialog.SetButtonText(1, Language.Get("UI_LATER"));
		dialog.m_OnButtonClicked = (int _index) =>
		{
			if(_index == 0)
			{
				PlayerPrefs.SetInt(GlobalDefination.RATE_US_PREF_KEY, 1);
				Application.OpenURL(GlobalDefination.APP_RATE_LINK);
			}
		};
		dialog.m_onCloseCallback = () => GameSystem.Instance.LoadScene(_next);
	}
}
