/*
 * Spawns a wave just above the player that slides vertically and kills fish it touches. Each
 * startWave moves it by m_distance, scaled by the camera aspect unit, over m_time seconds. The
 * sprite fades out during the final 0.2 seconds. When the move finishes, the object hides itself
 * and restores its colour so it can be started again. Fish whose identity is ITEM are ignored.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class KillingWave : MonoBehaviour {
	public tk2dBaseSprite m_sprite;
	public float m_time = 0.7f;
	public float m_distance = -12f;
	
	public KillingWave() {
	}
	
	public void startWave() {
		gameObject.SetActive(true);
		gameObject.transform.position = MonoSingleton<PlayerControlSystem>.Instance.m_transform.position +
			new Vector3(0, 1, 0);
		gameObject.transform.localEulerAngles = Vector3.zero;
		Vector3 toPosition = gameObject.transform.position + new Vector3(0, m_distance * LevelControlManager.CAMERA_ASPECT_SCALE_UNIT, 0);
		HOTween.To(gameObject.transform, m_time,
			new TweenParms()
			.Prop("position", toPosition, false)
			.OnComplete(onWaveDissolved));
		// The delay makes the fade end with the move: with m_time 0.7, the fade runs from 0.5s to
		// 0.7s.
		HOTween.To(m_sprite, 0.2f,
			new TweenParms()
			.Prop("color", new Color(1, 1, 1, 0))
			.Delay(m_time - 0.2f));
	}
	
	void onWaveDissolved() {
		gameObject.SetActive(false);
		// The fade leaves alpha at 0, so without this reset the next wave would be invisible.
		m_sprite.color = Color.white;
	}
	
	void OnTriggerEnter(Collider collider) {
		FishCollider fishCollider = collider.gameObject.GetComponent<FishCollider>();
		if (fishCollider != null) {
			if (fishCollider.m_fishCreature.m_identityObj.Identity == ObjectIdentity.ITEM)
				return;
			fishCollider.m_fishCreature.Dead(true);
		}
	}
}
