/*
 * Moves a bullet along its own up axis each FixedUpdate, and not while GameSystem.IsPaused. The
 * bullet deactivates when it reaches the camera bullet boundary or hits creatures. init must run
 * before movement or collisions because it caches the transform both use; startShoot then sets the
 * heading as a z rotation.
 */
using UnityEngine;

public class BulletBase : MonoBehaviour {
	
	public float speed;
	
	public bool m_deactivateOnCollideObstacle = true;
	public bool m_deactivateOnCollide = true;
	
	protected Transform m_transform;
	protected Vector3 m_direction = Vector3.zero;
	
	public virtual void init(Vector3 _pos, Transform _parent)
	{
		if(m_transform == null)
		{
			m_transform = gameObject.transform;
		}
		
		// Computed only while still zero, so a later change to speed doesn't reach a reused
		// bullet; speed 10 gives (0,10,0), which after the fixedDeltaTime scaling moves 10 units
		// per second.
		if(m_direction == Vector3.zero)
		{
			m_direction = speed * Vector3.up;
		}
		
		m_transform.parent = _parent;
		m_transform.position = _pos;
		
		m_transform.SetLocalZ( 0 );
	}
	
	public virtual void startShoot(float _angle)
	{
		m_transform.localEulerAngles = new Vector3(0, 0, _angle);
	}
	
	protected virtual void OnTriggerEnter(Collider collider)
	{
		if(!gameObject.activeSelf) return;
		
		if(collider.gameObject.tag == CameraCollider.m_cameraBulletBoundary)
		{
			deactivateObject();
			return;
		}
		
		FishCollider fishCollider = collider.gameObject.GetComponent<FishCollider>();
		
		if(fishCollider != null) 
		{
			ObjectIdentity identity = fishCollider.m_fishCreature.m_identityObj.Identity;
			
			//ignore item creature.
			if(identity == ObjectIdentity.ITEM)
			{
				return;
			}
			
			if(fishCollider.m_fishCreature.Dead(true))
			{
				if(identity == ObjectIdentity.FISH)
				{
					onHitFish(fishCollider.m_fishCreature);
				}
				
				// m_deactivateOnCollide takes precedence; the obstacle-only flag is read only when
				// it is false.
				if(m_deactivateOnCollide)
				{
					deactivateObject();
				}
				else if(m_deactivateOnCollideObstacle)
				{
					if(identity == ObjectIdentity.OBSTACLE)
					{
						deactivateObject();
					}
				}
				
			}
		}
	}
	
	protected virtual void onHitFish(FishCreature _creature)
	{
	}
	
	protected virtual void deactivateObject()
	{
		m_transform.parent = null;
		
		gameObject.SetActive(false);
	}
	
	protected virtual void FixedUpdate () {
		if(GameSystem.IsPaused)
		{
			return;
		}
		m_transform.Translate(m_direction * Time.fixedDeltaTime);
	}
}
