/*
 * When a collider with the fishing-hook identity enters this trigger, this object reports itself
 * to the player control system.
 */
using UnityEngine;

public class WallWeaponBehaviour : MonoBehaviour {
	public Transform m_transform { get; private set; }
	
	private void Awake(){
		m_transform = transform;
	}
	
	private void OnTriggerEnter(Collider collider){
		GameObjectIdentity id = collider.GetComponent<GameObjectIdentity>();
		if (id && id.Identity == ObjectIdentity.FISHING_HOOK) {
			MonoSingleton<PlayerControlSystem>.Instance.OnWallWeaponCollide(this);
		}
	}
}
