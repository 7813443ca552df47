/*
 * Runs an eagle-wing power whose controller holds a fixed set of bullets. The controller spawns
 * them and, after a fly-up delay, launches them all at once. PowerEagleWing picks the prefab, fly
 * time and reload time from its power level, and drives EagleWingSpawner on mode changes. The
 * controller's callback runs at most once, either at launch or when its last bullet finishes. The
 * controller returns to its pool once every bullet has reported done.
 */
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class EagleWingController : MonoBehaviour
{
	public EagleWingBullet[] m_bullets;
	
	protected List<EagleWingBullet> m_aliveBullets;
	protected float m_flyUpTime;
	
	protected Transform m_transform;
	protected PoolingSystem<GameObject> m_poolParent;
	
	protected GlobalDefination.onVoidFunction m_onFlyUp;
	
	public void init( PoolingSystem<GameObject> _poolParent, Transform _parentTransform, float _time, GlobalDefination.onVoidFunction _onFlyDone, Vector3 _pos )
	{
		if( m_transform == null) m_transform = transform;
		if( m_poolParent == null ) m_poolParent = _poolParent;
		
		m_transform.position = _pos;
		m_transform.parent = _parentTransform;
		m_transform.localEulerAngles = Vector3.zero;
		
		m_onFlyUp = _onFlyDone;
		m_flyUpTime = _time;
		
	}
	
	public void deactivate()
	{
		// This relies on activate having run first, because m_aliveBullets is only created there.
		for( int i = 0; i < m_aliveBullets.Count; ++i )
		{
			m_aliveBullets[i].destroyOld();
		}
		
		if( IsInvoking( "onShoot" ) ) CancelInvoke( "onShoot" );
		
		m_onFlyUp = null;
	}
	
	public void activate()
	{
		// A fresh list is built on each activation, so bullets removed during a previous run are
		// counted again.
		m_aliveBullets = new List<EagleWingBullet>();
		m_aliveBullets.AddRange( m_bullets );
		
		for( int i = 0 ; i < m_aliveBullets.Count; ++i )
		{
			m_aliveBullets[i].init( onEagleBulletDone );
			m_aliveBullets[i].startSpawn();
		}

		// The IsInvoking check stops a repeated activate from scheduling a second launch.
		if( !IsInvoking( "onShoot" ) ) Invoke( "onShoot", m_flyUpTime );
	}


	private void onShoot()
	{
		// Detaching keeps the wings at their world position instead of following the parent.
		m_transform.parent = null;
		
		for( int i = 0 ; i < m_aliveBullets.Count; ++i )
		{
			m_aliveBullets[i].startShoot();
		}

		
		// The callback is nulled after use so the all-bullets-done path cannot run it again.
		if( m_onFlyUp != null ) 
		{
			m_onFlyUp();
			m_onFlyUp = null;
		}
	}
	
	private void onEagleBulletDone( EagleWingBullet _bullet )
	{
		m_aliveBullets.Remove( _bullet );

		// The controller is parked and pooled only when the last bullet reports done. The callback
		// still runs here if onShoot has not consumed it.
		if( m_aliveBullets.Count == 0 )
		{
			m_transform.parent = null;
			gameObject.SetActive( false );

			m_poolParent.ReleaseElement( this.gameObject, false );

			
			if( m_onFlyUp != null ) 
			{
				m_onFlyUp();
				m_onFlyUp = null;
			}
		}
		
	}
}

public class PowerEagleWing : PowerBase 
{
	public EagleWingSpawner m_spawner;
	public GameObject[] m_prefab;

	public override void initialization ()
	{
		m_spawner.Initialization( GetPrefabByPowerLevel(), GetFlySpeedByPowerLevel(), GetReloadSpeedByPowerLevel() );
	}

	protected override void OnChangedMode( GlobalDefination.PlayerPlayMode mode, bool burstMode )
	{
		switch( mode )
		{
		case GlobalDefination.PlayerPlayMode.FLOAT:
		{
			m_spawner.setFloatMode();
		}break;
		
		case GlobalDefination.PlayerPlayMode.FINISH:
		{
			m_spawner.onFinishAction();

		}break;
		case GlobalDefination.PlayerPlayMode.IN_BATTERY:
		{
			if( burstMode )
			{
				m_spawner.FireOneTime();

				// Burst power follows the power system's flag during a burst and is switched off
				// outside one.
				if( Singleton<PowerSystem>.Instance.isPowerActiveDuringBurst )
					m_spawner.onOffBurstPower ( true );
				else 
					m_spawner.onOffBurstPower( false );
			}
			else
				m_spawner.onOffBurstPower( false );

		}break;
		}
	}


	/// <summary>
	/// Reload time falls from 1.0 at level 1 to 0.6 at level 5 in steps of 0.1. An unlisted level
	/// returns 0.
	/// </summary>
	private float GetReloadSpeedByPowerLevel()
	{
		float speed = 0.0f;
		switch( m_powerLevel )
		{
		case GlobalDefination.PowerLevel.LEVEL_1:
		{
			speed = 1.0f;
		}break;
		case GlobalDefination.PowerLevel.LEVEL_2:
		{
			speed = 0.9f;
		}break;
		case GlobalDefination.PowerLevel.LEVEL_3:
		{
			speed = 0.8f;
		}break;
		case GlobalDefination.PowerLevel.LEVEL_4:
		{
			speed = 0.7f;
		}break;
		case GlobalDefination.PowerLevel.LEVEL_5:
		{
			speed = 0.6f;
		}break;
		}
		
		return speed;
	}
	
	private float GetFlySpeedByPowerLevel()
	{
		float speed = 0.0f;
		switch( m_powerLevel )
		{
		case GlobalDefination.PowerLevel.LEVEL_1:
		{
			speed = 1.5f;
		}break;
		case GlobalDefination.PowerLevel.LEVEL_2:
		{
			speed = 1.3f;
		}break;
		case GlobalDefination.PowerLevel.LEVEL_3:
		{
			speed = 1.1f;
		}break;
		case GlobalDefination.PowerLevel.LEVEL_4:
		{
			speed = 0.9f;
		}break;
		case GlobalDefination.PowerLevel.LEVEL_5:
		{
			speed = 0.7f;
		}break;
		}
		
		return speed;
	}
	
	
	
	/// <summary>
	/// Levels 1 to 5 map to m_prefab[0] through m_prefab[4], so the array needs five entries. An
	/// unlisted level yields null.
	/// </summary>
	private GameObject GetPrefabByPowerLevel()
	{
		GameObject result = null;
		switch( m_powerLevel )
		{
		case GlobalDefination.PowerLevel.LEVEL_1:
		{
			result = m_prefab[0];
		}break;
		case GlobalDefination.PowerLevel.LEVEL_2:
		{
			result = m_prefab[1];
		}break;
		case GlobalDefination.PowerLevel.LEVEL_3:
		{
			result = m_prefab[2];
		}break;
		case GlobalDefination.PowerLevel.LEVEL_4:
		{
			result = m_prefab[3];
		}break;
		case GlobalDefination.PowerLevel.LEVEL_5:
		{
			result = m_prefab[4];
		}break;
		}
		
		return result;
	}
}
