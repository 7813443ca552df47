/*
 * Drives the ninja dart weapon. initialization sizes the spawner volley by level (one dart up to
 * level 3, then two, then three), sets the fire interval and parents the attachment to the
 * player's torpedo. Mode changes then start, burst-fire or cancel the repeating Fire timer.
 */
using UnityEngine;

public class PowerNinjaDart : PowerBase
{
	public SpawnerBase m_spawner;

	public Transform m_attachment;

	protected float m_shootSpeed;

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

		initShootSpeed();

		// Reparenting makes the attachment follow the torpedo; the local offset is applied after
		// so it is relative to the torpedo.
		m_attachment.parent = MonoSingleton<PlayerControlSystem>.Instance.m_torpedo.m_transform;

		m_attachment.localPosition = new Vector3(0f, -1.48f, -0.01f);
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
				InvokeRepeating("Fire", 1f, m_shootSpeed);

				// The spawner is turned back to zero rotation when the float timer starts.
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
				// Leaving a burst in dive mode stops any timer, including one started for the
				// burst.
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
