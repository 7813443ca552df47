/*
 * Moves a pooled bullet along its own rotated up axis each fixed step. On hitting a fish it kills,
 * it kills every creature in a radius around it, shows an explosion and hands itself back to its
 * spawner.
 */
using UnityEngine;

public class HazardBullet : MonoBehaviour
{
	public HazardBulletSpawn m_spawnner;
	public float speed;

	protected Vector3 m_direction;
	protected Transform m_transform;

	bool m_trigger;

	void Start()
	{
		useGUILayout = false;

		m_trigger = false;
		
		// Translate works in local space by default, so each bullet follows the heading its
		// spawner's rotation gives it.
		m_direction = speed * Vector3.up;
		
		m_transform = transform;
	}
	
	void OnTriggerEnter(Collider collider)
	{
		if(collider.gameObject.tag==CameraCollider.m_cameraBulletBoundary)
		{
			returnToPool();
		}

		else
		{
			FishCollider fish = collider.gameObject.GetComponent<FishCollider>();
			
			if(fish!=null)
			{
				if (fish.m_fishCreature.m_identityObj.Identity == ObjectIdentity.ITEM)
				{
					return;
				}
				
				// A fish that survives Dead leaves the bullet flying; m_trigger then stops
				// FixedUpdate from moving it until returnToPool clears the flag.
				if(fish.m_fishCreature.Dead(true))
				{
					m_trigger = true;

					Collider[] colliderArray = Physics.OverlapSphere(m_transform.position, 75f * LevelControlManager.CAMERA_ASPECT_SCALE_UNIT, Singleton<LayerManager>.Instance.Creature | Singleton<LayerManager>.Instance.ObstacleCreature);
					
					foreach (Collider currentCollider in colliderArray)
					{
						if(currentCollider.GetComponent<FishCollider>()==null)
						{
							continue;
						}
						
						currentCollider.GetComponent<FishCollider>().m_fishCreature.Dead(true);
					}
					Singleton<EffectSystem>.Instance.CreateFireballExplosionEffect(m_transform.position);
					
					returnToPool();
				}
			}
		}
	}
	
	void returnToPool()
	{
		gameObject.SetActive(false);

		m_spawnner.returnCount();

		m_trigger = false;
	}
	
	void FixedUpdate()
	{
		if(GameSystem.IsPaused || m_trigger)
			return;
		
		m_transform.Translate(Time.fixedDeltaTime * m_direction);
	}
}
