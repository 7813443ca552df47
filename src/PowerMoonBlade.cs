/*
 * Configures one MoonBladeController with a spin speed, a distance and a blade object, all chosen
 * by power level. It then starts, stops or recalls the blade as the play mode changes.
 */
using UnityEngine;

public class PowerMoonBlade : PowerBase 
{
	public MoonBladeController m_blade;
	public GameObject [] m_prefabs;

	public override void initialization ()
	{
		m_blade.init( GetSpinSpeedByPowerLevel(), GetDistanceByPowerLevel(), getMoonBlade() );
	}


	protected override void OnChangedMode( GlobalDefination.PlayerPlayMode mode, bool burstMode )
	{
		switch( mode )
		{
		case GlobalDefination.PlayerPlayMode.FLOAT:
		{
			m_blade.setFloatMode();
		}
		break;
		case GlobalDefination.PlayerPlayMode.FINISH:
		{
			m_blade.onBladeBack();
		}
		break;
		case GlobalDefination.PlayerPlayMode.IN_BATTERY:
		{
			// During a burst, the blade rotates and is told whether the power stays active through
			// the burst. Entering the battery without a burst stops its loop.
			if( burstMode )
			{
				m_blade.StartRotate( Singleton<PowerSystem>.Instance.isPowerActiveDuringBurst );					
			}
			else
				m_blade.stopTheLoop();
		}break;

		}

	}

	private float GetDistanceByPowerLevel()
	{
		switch( m_powerLevel )
		{
		case GlobalDefination.PowerLevel.LEVEL_1: 
		// An unlisted level falls to the level 1 value. Distance then rises by 1.25 per level,
		// from 2.5 to 7.5.
		default:
			return 2.5f;
		case GlobalDefination.PowerLevel.LEVEL_2:
			return 3.75f;
		case GlobalDefination.PowerLevel.LEVEL_3:
			return 5.0f;
		case GlobalDefination.PowerLevel.LEVEL_4:
			return 6.25f;
		case GlobalDefination.PowerLevel.LEVEL_5:
			return 7.5f;
		}
	}

	private float GetSpinSpeedByPowerLevel()
	{
		switch( m_powerLevel )
		{
		case GlobalDefination.PowerLevel.LEVEL_1: 
		default:
			// Spin speed rises by 50 per level, from 500 at level 1 to 700 at level 5.
			return 500f;
		case GlobalDefination.PowerLevel.LEVEL_2:
			return 550f;
		case GlobalDefination.PowerLevel.LEVEL_3:
			return 600f;
		case GlobalDefination.PowerLevel.LEVEL_4:
			return 650f;
		case GlobalDefination.PowerLevel.LEVEL_5:
			return 700f;
		}
	}

	/// <summary>
	/// Each call instantiates a new copy of the chosen prefab, and m_prefabs needs five entries.
	/// </summary>
	private GameObject getMoonBlade()
	{
		switch( m_powerLevel )
		{
		case GlobalDefination.PowerLevel.LEVEL_1: 
		default:
			return GameObject.Instantiate( m_prefabs[0] );
		case GlobalDefination.PowerLevel.LEVEL_2:
			return GameObject.Instantiate( m_prefabs[1] );
		case GlobalDefination.PowerLevel.LEVEL_3:
			return GameObject.Instantiate( m_prefabs[2] );
		case GlobalDefination.PowerLevel.LEVEL_4:
			return GameObject.Instantiate( m_prefabs[3] );
		case GlobalDefination.PowerLevel.LEVEL_5:
			return GameObject.Instantiate( m_prefabs[4] );
		}
	}
}
