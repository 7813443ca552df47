/*
 * Every five seconds after Start, checks how many children the object has and destroys it once
 * that count falls to the threshold or below.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DestroyObjectAtChildCount : MonoBehaviour {

	public int m_childCountToDestroy;
	private Transform m_myTransform;
	private float m_updateRate = 5f;
	
	private void Start () {
		
		m_myTransform = transform;
		StartCoroutine(UpdateDestroy());
	}

	private IEnumerator UpdateDestroy () {

		while(true) {
			yield return new WaitForSeconds(m_updateRate);
			
			if( m_myTransform.childCount <= m_childCountToDestroy ) {
				Destroy(gameObject);
			}
		}
	}
}
