/*
 * Bullet that hands itself back to its pool when deactivated; only the pool from the first init
 * call is kept.
 */
using UnityEngine;

public class PoolingBullet : BulletBase
{
	protected PoolingSystem<GameObject> m_poolParent;
	
	public virtual void init(PoolingSystem<GameObject> poolParent, Vector3 _pos, Transform _parent)
	{
		base.init(_pos, _parent);
		
		if(m_poolParent == null)
		{
			m_poolParent = poolParent;
		}
	}
	
	protected override void deactivateObject ()
	{
		base.deactivateObject ();
		
		m_poolParent.ReleaseElement(gameObject);
	}
	
	
}
