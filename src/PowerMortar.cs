/*
 * Fires a single-shell mortar on a timer whose boom area and interval come from the power level.
 * In float mode it fires repeatedly after a 1 s delay, in dive mode only around bursts, and the
 * finish mode stops it.
 */
using UnityEngine;

public class PowerMortar : PowerBase
{
	public MortarSpawner m_spawner;

	protected float m_shootSpeed;
	protected float m_radius;
	
	public override void initialization()
	{
		m_spawner.Initialization(1);

		switch(m_powerLevel)
		{
		case GlobalDefination.PowerLevel.LEVEL_1:
			// Boom area grows by 25 per level, from 75 at level 1 to 175 at level 5; other levels
			// leave it unset here.
			m_spawner.setBoomArea(75f);
			break;
		case GlobalDefination.PowerLevel.LEVEL_2:
			m_spawner.setBoomArea(100f);
			break;
		case GlobalDefination.PowerLevel.LEVEL_3:
			m_spawner.setBoomArea(125f);
			break;
		case GlobalDefination.PowerLevel.LEVEL_4:
			m_spawner.setBoomArea(150f);
			break;
		case GlobalDefination.PowerLevel.LEVEL_5:
			m_spawner.setBoomArea(175f);
			break;
		}

		initShootSpeed();
	}
	
	void Fire()
	{
		m_spawner.FireOneTime();
	}
	
	override protected void OnChangedMode (GlobalDefination.PlayerPlayMode mode, bool burstMode)
	{
		if(mode == GlobalDefination.PlayerPlayMode.FLOAT)
		{
			// The check keeps a second float event from stacking another timer, and setFloatMode
			// runs only when the timer starts.
			if(!IsInvoking("Fire"))
			{
				InvokeRepeating("Fire", 1f, m_shootSpeed);
				m_spawner.setFloatMode();
			}
		}
		
		else if(mode == GlobalDefination.PlayerPlayMode.FINISH)
		{
			CancelInvoke("Fire");
		}
		
		else if(mode == GlobalDefination.PlayerPlayMode.DIVE)
		{
			if(burstMode)
			{
				Fire();

				if(Singleton<PowerSystem>.Instance.isPowerActiveDuringBurst)
				{
					// A timer already running (float's, or an earlier burst's) is replaced, not
					// doubled.
					CancelInvoke("Fire");
					InvokeRepeating("Fire", m_shootSpeed, m_shootSpeed);
				}
			}
			
			else
			{
				if(IsInvoking("Fire"))
				{
					CancelInvoke("Fire");
				}
			}
		}
	}

	void initShootSpeed()
	{
		switch(m_powerLevel)
		{
		case GlobalDefination.PowerLevel.LEVEL_1:
		default:
			// Seconds between shots, 0.1 shorter per level, so level 5 fires every 0.6 s.
			m_shootSpeed = 1f;
			break;
		case GlobalDefination.PowerLevel.LEVEL_2:
			m_shootSpeed = 0.9f;
			break;
		case GlobalDefination.PowerLevel.LEVEL_3:
			m_shootSpeed = 0.8f;
			break;
		case GlobalDefination.PowerLevel.LEVEL_4:
			m_shootSpeed = 0.7f;
			break;
		case GlobalDefination.PowerLevel.LEVEL_5:
			m_shootSpeed = 0.6f;
			break;
		}
	}
}
