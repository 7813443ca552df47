/*
 * Plays an expanding blast wave. startBlaster shows a sprite and grows it with HOTween, while a
 * box trigger collider grows alongside it. The sprite then fades, and the object deactivates
 * itself when the scale tween completes. Any fish touching the trigger is killed unless it is an
 * item.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class BlasterWave : MonoBehaviour {
	
	public tk2dSprite m_sprite;
	public BoxCollider m_collider;
	public float m_timeRatio = 0.1f;
	public float m_waveColliderRatio = 3.5f;
	
	public string m_reviveSpriteName;
	public string m_blasterSpriteName;
	protected Transform m_transform;
	protected bool m_killStreak = true;
	// Use this for initialization
	void Awake(){
		m_transform = transform;
	}

	public void startBlaster(float _radius,Vector3 _pos, bool _revive, bool _killStreakCount,Color _oriColor, bool _spin = false){
		// A wave already in progress is not restarted; the call is ignored until onCompletelyDone
		// deactivates the object.
		if(gameObject.activeSelf) return;
		m_killStreak = _killStreakCount;
		
		gameObject.SetActive(true);
		m_transform.position = _pos;
		m_transform.SetLocalZ (0);
		if(_revive)
			m_sprite.SetSprite(m_reviveSpriteName);
		else
			m_sprite.SetSprite(m_blasterSpriteName);

		// Scale, color and collider size are reset because the same object is reused for each
		// blast.
		m_sprite.scale  = Vector3.zero;
		m_sprite.color = _oriColor;
		m_collider.size = new Vector3 (0, 0, 1);
		
		// Durations scale with radius. With m_timeRatio 0.1 and radius 10, baseT is 1s: the sprite
		// grows for 1.1s, the collider reaches 35x35 in 1s, and the fade runs from 1s to 1.1s.
		float baseT = m_timeRatio * _radius;
		// The scale tween is relative and starts from zero, so it ends at 1.1 times the radius;
		// its completion ends the wave.
		HOTween.To (m_sprite, baseT + 0.1f, new TweenParms ()
		            .Prop ("scale", new Vector3 (_radius*1.1f, _radius*1.1f, 1), true)
		            .Ease(EaseType.Linear).OnComplete(onCompletelyDone));
		
		//show collider
		HOTween.To(m_collider, baseT, new TweenParms()
		           .Prop ("size",new Vector3(m_waveColliderRatio*_radius,m_waveColliderRatio*_radius,1),false)
		           .Ease (EaseType.Linear));
		//hide sprite
		HOTween.To(m_sprite,0.1f,new TweenParms()
		           .Prop("color",new Color(1,1,1,0),false)
		           .Delay(m_timeRatio * _radius)
		           .Ease(EaseType.Linear));

		if(_spin){
			m_transform.localEulerAngles = Vector3.zero;
			// Longer waves turn further, by baseT times -180 degrees.
			HOTween.To(m_transform, baseT + 0.1f, "localEulerAngles",new Vector3(0,0,baseT*-180f));
		}
	}

	void onCompletelyDone(){
		gameObject.SetActive(false);
	}
	
	protected virtual void OnTriggerEnter(Collider collider){
		FishCollider fish = collider.gameObject.GetComponent<FishCollider>();
		if(fish != null){
			// Items are skipped; other fish die with the kill streak flag given to startBlaster.
			if(fish.m_fishCreature.m_identityObj.Identity == ObjectIdentity.ITEM) return;
			fish.m_fishCreature.Dead(m_killStreak);
		  }
	}
}
