/*
 * Drives a mine's visuals: its body and tail sprites, bubble, burst animation, punch and spin
 * rotations, and collider. SetBodySprite caches the sprite's unscaled half-size, and BodyHalfWidth
 * and BodyHalfHeight multiply that by the current local scale. They stay zero until SetBodySprite
 * has run. The burst object is hidden on Start and on disable, shown by PlaySpeedBurst or
 * PlayStayBurst, and hidden again by PlayEndBurst.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class MineSetup : MonoBehaviour {
	public tk2dSprite m_body;
	public tk2dSprite m_tailSprite;
	[SerializeField]
	protected GameObject m_bubble;

	public tk2dSpriteAnimator m_burstAnimator;
	public Transform m_transform;
	public PunchRotation m_punchRotation;
	public Collider m_collider;
	
	protected Vector2 m_bodyHalfSize;
	protected string m_burstAnimationName = "OnStayBurst";
	
	void Start() {
		if (m_burstAnimator != null) {
			m_burstAnimator.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Only x and y are set to toScale; z keeps its current value. The tween starts after 0.1s and
	/// eases out exponentially.
	/// </summary>
	public void SetTweenScale(float fromScale, float toScale, float time = 1.0f) {
		Vector3 scale = m_transform.localScale;
		scale.x = scale.y = toScale;
		HOTween.To(m_transform, time,
            new TweenParms().Prop("localScale", scale, false).Ease(EaseType.EaseOutExpo).Delay(0.1f));
	}
	
	public void SetBubbleActive(bool active) {
		if (m_bubble != null) {
			m_bubble.SetActive(active);
		}
	}
	
	void OnDisable() {
		if (m_burstAnimator != null) {
			m_burstAnimator.gameObject.SetActive(false);
		}
	}

	void SetBurstSpriteAnimation(string frameName) {
		if (m_burstAnimator != null) {
			m_burstAnimator.gameObject.SetActive(true);
			m_burstAnimator.Play(frameName);
		}
	}

	public void PlaySpeedBurst() {
		SetBurstSpriteAnimation("SpeedBurstOnStayBurst");
	}

	/// <summary>
	/// Plays the name stored by setBurstAnimationName, which defaults to "OnStayBurst".
	/// </summary>
	public void PlayStayBurst() {
		SetBurstSpriteAnimation(m_burstAnimationName);
	}
	
	public void setBurstAnimationName(string _name) {
		m_burstAnimationName = _name;
	}

	public void PlayEndBurst() {
		if (m_burstAnimator != null) {
			m_burstAnimator.gameObject.SetActive(false);
		}
	}

	public void SetTailLevel(GlobalDefination.PowerLevel level) {
		if (m_tailSprite != null) {
			m_tailSprite.SetSprite(GameSystem.Instance.GetTailSpriteNameByPowerLevel(level));
		}
	}
	
	public tk2dSprite GetBody {
		get {
			return m_body;
		}
	}

	public float BodyHalfWidth {
		get {
			// If the sprite bounds are 2 units wide, the cached half is 1, so at local scale 0.5
			// this returns 0.5.
			return m_bodyHalfSize.x * m_transform.localScale.x;
		}
	}
	
	public float BodyHalfHeight {
		get {
			return m_bodyHalfSize.y * m_transform.localScale.y;
		}
	}

	public void SetBodySprite(string spriteName) {
		m_body.SetSprite(spriteName);
		// The bounds are read after SetSprite, so the half-size reflects the new sprite rather
		// than the previous one.
		m_bodyHalfSize = new Vector2(m_body.GetBounds().size.x / 2, m_body.GetBounds().size.y / 2);
	}
	
	public void enableCollider(bool _enabled) {
		m_collider.enabled = _enabled;
	}

	/// <summary>
	/// DIVE mode punches 180 degrees around Z; every other mode punches 90.
	/// </summary>
	public void applyPunchRotation(GlobalDefination.PlayerPlayMode mode) {
		if (mode == GlobalDefination.PlayerPlayMode.DIVE) {
			m_punchRotation.Init(new Vector3(0, 0, 180));
		} else {
			m_punchRotation.Init(new Vector3(0, 0, 90));
		}
	}

	/// <summary>
	/// True spins +1080 degrees (three turns) and false spins -1080, each over 0.5s with a circular
	/// ease-out.
	/// </summary>
	public void applyRotation(bool _direction) {
		if (_direction) {
			HOTween.To(m_transform, 0.5f, new TweenParms()
				.Prop("localEulerAngles", new Vector3(0, 0, 1080f))
				.Ease(EaseType.EaseOutCirc)
				.OnComplete(onRotateDone));			
		}
		else {
			HOTween.To(m_transform, 0.5f, new TweenParms()
				.Prop("localEulerAngles", new Vector3(0, 0, -1080f))
				.Ease(EaseType.EaseOutCirc)
				.OnComplete(onRotateDone));
		}
	}
	
	void onRotateDone() {
		// Zeroing the angles after the spin means the next rotation starts from rest.
		m_transform.localEulerAngles = Vector3.zero;
	}
}
