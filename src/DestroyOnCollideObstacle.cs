/*
 * On trigger contact with an obstacle creature, calls its Dead(true) whatever it returns, then
 * deactivates or destroys this object depending on m_deactivate.
 */
using UnityEngine;

public class DestroyOnCollideObstacle : MonoBehaviour {

	public bool m_deactivate;
	
	void OnTriggerEnter(Collider collider)
	{
		FishCollider fishCollider = collider.gameObject.GetComponent<FishCollider>();
		
		if(fishCollider != null) 
		{
			if(fishCollider.m_fishCreature.m_identityObj.Identity == ObjectIdentity.OBSTACLE)
			{
				fishCollider.m_fishCreature.Dead(true);
				
				if(m_deactivate)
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
