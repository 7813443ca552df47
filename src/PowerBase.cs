/*
 * Base for player powers that react to the player's mode changes; subclasses read m_powerLevel in
 * initialization, so SetPowerLevel has to be called first.
 */
using UnityEngine;

public class PowerBase : MonoBehaviour
{
	protected GlobalDefination.PowerLevel m_powerLevel;
	public GlobalDefination.PowerLevel GetPowerLevel{get { return m_powerLevel;}}

	protected virtual void Start()
	{
		MonoSingleton<PlayerControlSystem>.Instance.m_onChangedMode += OnChangedMode;
	}

	protected virtual void OnDestroy()
	{
		// Unsubscribes only while the PlayerControlSystem instance still reports ready.
		if(MonoSingleton<PlayerControlSystem>.isInstanceReady)
		{
			MonoSingleton<PlayerControlSystem>.Instance.m_onChangedMode -= OnChangedMode;
		}
	}

	protected virtual void OnChangedMode (GlobalDefination.PlayerPlayMode mode, bool burstMode){}

	public virtual void SetPowerLevel(GlobalDefination.PowerLevel level)
	{
		m_powerLevel = level;
	}
	
	public virtual void initialization()
	{
		
	}
}
