/*
 * On trigger contact with a non-item fish creature, calls its Dead(true). When that returns true,
 * it passes the creature to m_OnDestroyingWithCollideCreature and then, if m_destroyOnCollide is
 * set, deactivates or destroys this object depending on m_destroyIsDeactivate.
 */
using UnityEngine;
using System;

public class ApplyDamage : MonoBehaviour {

	public Action<FishCreature> m_OnDestroyingWithCollideCreature;
	
	public bool m_destroyOnCollide;
	public bool m_destroyIsDeactivate;

	void OnTriggerEnter(Collider collider)
	{
		FishCollider fishCollider = collider.gameObject.GetComponent<FishCollider>();
		
		if(fishCollider != null) 
		{
			//ignore item creature.
			if(fishCollider.m_fishCreature.m_identityObj.Identity == ObjectIdentity.ITEM)
			{
				return;
			}

			if(fishCollider.m_fishCreature.Dead(true))
			{
				if(m_OnDestroyingWithCollideCreature != null)
				{
					m_OnDestroyingWithCollideCreature(fishCollider.m_fishCreature);
				}
				
				if(m_destroyOnCollide)
				{
					if(m_destroyIsDeactivate)
					{
						gameObject.SetActive(false);
					}
					else
					{	
						Destroy(gameObject);
					}
				}
			}
		}
		
		
	}
	
}
