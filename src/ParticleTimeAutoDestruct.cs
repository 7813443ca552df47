/*
 * Each time the object is enabled, waits one duration of its particle system, then deactivates the
 * object if OnlyDeactivate is set, or else destroys it.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleTimeAutoDestruct : MonoBehaviour {

	public bool OnlyDeactivate = false;
	protected ParticleSystem particle;
	
	void OnEnable () {
	if(particle == null) particle = gameObject.GetComponent<ParticleSystem>();
		StartCoroutine("CheckIfAlive");
	}
	
	IEnumerator CheckIfAlive () {
	
		while(true) {
			yield return new WaitForSeconds(particle.duration);
			// out of Game
			if(OnlyDeactivate) 	gameObject.SetActive(false);
			else Destroy(gameObject);
		}	
		
	}
}
