/*
 * Fires the penetrator weapon on a timer. Levels 1 to 3 give one bullet per volley, 4 gives two
 * and 5 gives three, matching PenetratorSpawner's spreads. m_speed holds the seconds between
 * volleys, from 1 at level 1 down to 0.6 at level 5.
 */
using UnityEngine;

public class PowerPenetrator : PowerBase
{
	public PenetratorSpawner m_spawner;

	protected float m_speed;
	
	public override void initialization()
	{
		switch(m_powerLevel)
		{
		case GlobalDefination.PowerLevel.LEVEL_1:
		case GlobalDefination.PowerLevel.LEVEL_2:
		case GlobalDefination.PowerLevel.LEVEL_3:
			m_spawner.Initialization(1);
			break;
		case GlobalDefination.PowerLevel.LEVEL_4:
			m_spawner.Initialization(2);
			break;
		case GlobalDefination.PowerLevel.LEVEL_5:
			m_spawner.Initialization(3);
			break;
		}

		InitShootSpeed();
	}
	
	void Fire()
	{
		m_spawner.FireOneTime();
	}
	
	override protected void OnChangedMode (GlobalDefination.PlayerPlayMode mode, bool burstMode)
	{
		if(mode == GlobalDefination.PlayerPlayMode.FLOAT)
		{
			if(!IsInvoking("Fire"))
			{
				// The first volley comes 1 s after entering float mode, then every m_speed
				// seconds; the IsInvoking check keeps repeated float events from adding timers.
				InvokeRepeating("Fire", 1f, m_speed);

				m_spawner.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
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
				// A burst always fires one volley at once; the repeating timer is added only when
				// bursts keep powers active.
				Fire();
				
				if(Singleton<PowerSystem>.Instance.isPowerActiveDuringBurst)
				{
					// A timer already running (float's, or an earlier burst's) is replaced, not
					// doubled.
					CancelInvoke("Fire");
					InvokeRepeating("Fire", m_speed, m_speed);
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
	
	void InitShootSpeed()
	{
		switch(m_powerLevel)
		{
		case GlobalDefination.PowerLevel.LEVEL_1:
		default:
			m_speed = 1f;
			break;
		case GlobalDefination.PowerLevel.LEVEL_2:
			m_speed = 0.9f;
			break;
		case GlobalDefination.PowerLevel.LEVEL_3:
			m_speed = 0.8f;
			break;
		case GlobalDefination.PowerLevel.LEVEL_4:
			m_speed = 0.7f;
			break;
		case GlobalDefination.PowerLevel.LEVEL_5:
			m_speed = 0.6f;
			break;
		}
	}
}
