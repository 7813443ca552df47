/*
 * A pooled dart that sorts each collision into ignore, bounce or remove. Fish kills and side-wall
 * hits turn it to a random new heading. It is removed at the top or bottom bound, at the bullet
 * boundary, on a killed obstacle, or once its kills pass m_bounceLimit.
 */
using UnityEngine;

public class NinjaDartBullet : PoolingBullet
{
	public ColliderDetectionDelegate m_colliderDelegate;
	public ParticleSystem m_tail;
	public int m_bounceLimit;
	int m_bounceLimitCount;

	void Awake()
	{
		// Trigger events arrive through the delegate component rather than this object's own
		// collider callback.
		m_colliderDelegate.m_onTriggerEnter += OnTriggerEnter;
	}

	public override void init (PoolingSystem<GameObject> poolParent, Vector3 _pos, Transform _parent)
	{
		// These three are set on first use only; later reuses from the pool keep them and just
		// reset the bounce count and the tail.
		if(m_transform == null)
		{
			m_transform = gameObject.transform;
		}

		if(m_direction == Vector3.zero)
		{
			m_direction = speed * Vector3.up;
		}

		if(m_poolParent == null)
		{
			m_poolParent = poolParent;
		}

		m_transform.parent = _parent;
		
		m_transform.position = _pos;

		m_bounceLimitCount = 0;

		m_tail.time = 0;

		m_tail.Play();
	}
	
	public override void startShoot(float _angle)
	{
		base.startShoot(_angle);
	}
	
	override protected void OnTriggerEnter(Collider collider)
	{
		bool bounce = true;
		bool boundary = false;

		if(collider.gameObject.tag==CameraCollider.m_cameraBulletBoundary)
		{
			bounce = false;
		}

		else if(collider.tag == CameraCollider.m_cameraColliderTag)
		{
			if(collider.gameObject.name == CameraCollider.m_topCameraBound || 
			   collider.gameObject.name == CameraCollider.m_bottomCameraBound)
			{
				bounce = false;
			}

			else
			{
				// Side camera bounds bounce without counting toward the limit.
				boundary = true;
			}
		}
		
		else
		{
			FishCollider fish = collider.GetComponent<FishCollider>();
			
			if(fish!=null)
			{
				if (fish.m_fishCreature.m_identityObj.Identity == ObjectIdentity.ITEM)
				{
					return;
				}

				else if(fish.m_fishCreature.m_identityObj.Identity == ObjectIdentity.OBSTACLE)
				{
					if(fish.m_fishCreature.Dead(true))
					{
						bounce = false;
					}

					else
					{
						return;
					}
				}

				else if(fish.m_fishCreature.m_identityObj.Identity == ObjectIdentity.FISH)
				{
					if(fish.m_fishCreature.Dead(true))
					{
						bounce = true;
					}

					else
					{
						return;
					}
				}

				else
				{
					return;
				}
			}

			else
			{
				return;
			}
		}

		if(bounce && !boundary)
		{
			m_bounceLimitCount++;
		}

		// The count is raised before this check, so with m_bounceLimit = 2 the third fish kill
		// removes the dart.
		if(m_bounceLimitCount > m_bounceLimit)
		{
			bounce = false;
		}

		if(bounce)
		{
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_WEAPON_NINJA_DART_BOUNCE);

			// A heading below 30 degrees gets a new one in 40 to 320; from 30 up to 180 it moves
			// to 210 to 330, and above 180 to 30 to 150.
			if(m_transform.localEulerAngles.z > -30)
			{
				if(m_transform.localEulerAngles.z < 30)
				{
					m_transform.localEulerAngles = new Vector3(0, 0, Random.Range(180f - 140f, 180f + 140f));
				}

				else
				{
					if(m_transform.localEulerAngles.z < 180)
					{
						m_transform.localEulerAngles = new Vector3(0, 0, Random.Range(210f, 360f - 30));
					}

					else if(m_transform.localEulerAngles.z > 180)
					{
						m_transform.localEulerAngles = new Vector3(0, 0, Random.Range(0f + 30, 180f - 30));
					}
				}
			}

			else
			{
				if(m_transform.localEulerAngles.z < 180)
				{
					m_transform.localEulerAngles = new Vector3(0, 0, Random.Range(210f, 360f - 30));
				}
				
				else if(m_transform.localEulerAngles.z > 180)
				{
					m_transform.localEulerAngles = new Vector3(0, 0, Random.Range(0f + 30, 180f - 30));
				}
			}
		}
		
		else
		{
			deactivateObject();
		}
	}
	
	override protected void deactivateObject()
	{
		// The tail is stopped and cleared so the pooled dart shows no old particles when reused.
		m_tail.Stop();

		m_tail.Clear();

		base.deactivateObject();
	}
}
