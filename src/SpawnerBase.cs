/*
 * Builds an object pool of its prefab and fires a volley of pooled bullets from the player's
 * position, one bullet per precomputed angle.
 */
using UnityEngine;

public class SpawnerBase : MonoBehaviour
{
	public GameObject m_prefab;
	public int POOLING_MUL = 3;
	public bool m_hidePoolBullet = true;
	public Audio m_shootSoundId;

	
	protected Transform m_transform;
	protected int m_numOfBullet;
	protected PoolingSystem<GameObject> m_poolingSys;
	
	protected float[] m_angle;
	

	public virtual void Initialization( int numOfBullet ) 
	{
		m_transform = transform;
		m_numOfBullet = numOfBullet;

		PoolingSystem<GameObject>.hideInHierarchy = m_hidePoolBullet;
		// The pool is sized at bullet count times POOLING_MUL; for example, 3 bullets with the
		// default multiplier of 3 gives 9. The static hide flag is set just before construction.
		m_poolingSys = new PoolingSystem<GameObject>( m_prefab, m_numOfBullet * POOLING_MUL );

		generateAngle();
	}


	protected virtual void generateAngle()
	{
		m_angle = new float[m_numOfBullet];
		
		if ( m_numOfBullet == 1 ) 
		{
			m_angle[0] = 0.0f;
		}
		else if ( m_numOfBullet == 2 )
		{
			m_angle[0] = -6.0f;
			m_angle[1] = 6.0f;
		}
		else if ( m_numOfBullet == 3 )
		{
			// Only counts of 1, 2 or 3 get spread angles. Any other count leaves every entry at 0.
			m_angle[0] = -15.0f;
			m_angle[1] = 0;
			m_angle[2] = 15;
		}
	}

	public virtual void FireOneTime() 
	{
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect( m_shootSoundId );
		Vector3 centerPos = PlayerControlSystem.Instance.m_transform.position;

		for( int i = 0; i < m_numOfBullet; ++i ) 
		{
			PoolingBullet bullet = m_poolingSys.GetElement().GetComponent<PoolingBullet>();
			bullet.init( m_poolingSys, centerPos, m_transform );
			bullet.startShoot( m_angle[i] );
		}
	}
}
