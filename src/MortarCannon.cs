/*
 * Fires mortar bullets from the player's position. When a bullet strikes a fish, it kills every
 * fish and obstacle creature within a radius of a point offset from the bullet. MortarSpawner
 * holds the radius and the float mode, and passes both to each pooled MortarBullet in FireOneTime
 * before the shot starts.
 */
using UnityEngine;
using Holoville.HOTween;

public class MortarBullet : PoolingBullet
{
	public Vector3 m_offset;
	private float m_area;
	private int m_dir;
	
	public void InitExplodeArea( float area, bool _isFloat )
	{
		// The radius is divided by the camera aspect scale unit before use. For example, an area
		// of 3 with a scale unit of 1.5 gives a sphere radius of 2.
		m_area = area / LevelControlManager.CAMERA_ASPECT_SCALE_UNIT;
		
		if( _isFloat ) m_dir = 1;
		else m_dir = -1;
	}
	
	protected override void onHitFish( FishCreature hitObject )
	{
		ObjectIdentity identity = hitObject.m_identityObj.Identity;
		if (identity == ObjectIdentity.FISH )
		{			
			// The explosion point adds m_offset in float mode and subtracts it otherwise.
			Vector3 pos = m_transform.position + (m_offset * m_dir);
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect( Audio.SFX_WEAPON_MORTAR_EXPLODE );
			Singleton<EffectSystem>.Instance.CreateMortarExplosionEffect( pos, m_area );
			
			
			// Only the creature and obstacle-creature layers are tested. Colliders in range that
			// have no FishCollider are skipped.
			Collider[] colliders = Physics.OverlapSphere( pos, m_area, (int)Singleton<LayerManager>.Instance.Creature | (int)Singleton<LayerManager>.Instance.ObstacleCreature);
			
			foreach( Collider collider in colliders)
			{
				if( collider.GetComponent<FishCollider>() == null ) continue;
				
				collider.GetComponent<FishCollider>().m_fishCreature.Dead(true);
			}
			
		}
		else if( identity  == ObjectIdentity.OBSTACLE ) 
		{
			// Hitting an obstacle kills only that obstacle, with no explosion, sound or area
			// damage.
			hitObject.GetComponent<ObstacleCreature>().Dead(true);
		}
	}
}

public class MortarSpawner : SpawnerBase
{
	protected float m_area;
	protected bool m_floatMode;
	
	public override void Initialization (int numOfBullet)
	{
		base.Initialization (numOfBullet);
		
		// Normal mode fires with the spawner turned 180 degrees. setFloatMode resets this to zero,
		// so it must be called after Initialization, which clears float mode.
		m_transform.localEulerAngles = new Vector3( 0, 0, 180 );
		m_floatMode = false;
	}
	
	public void setBoomArea( float _area )
	{
		m_area = _area;
	}
	
	public void setFloatMode()
	{
		m_floatMode = true;
		m_transform.localEulerAngles = Vector3.zero;
	}
	
	
	public override void FireOneTime ()
	{
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect( m_shootSoundId );
		Vector3 centerPos = PlayerControlSystem.Instance.m_transform.position;
		
		for( int i = 0; i < m_numOfBullet; ++i ) 
		{
			MortarBullet bullet = m_poolingSys.GetElement().GetComponent<MortarBullet>();
			bullet.init( m_poolingSys, centerPos, m_transform );
			bullet.InitExplodeArea( m_area , m_floatMode );
			bullet.startShoot( m_angle[i] );
		}
	} 
}
