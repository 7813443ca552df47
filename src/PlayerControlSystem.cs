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

	// Popups:
	public PlayerCharacter m_playerChar;
}
