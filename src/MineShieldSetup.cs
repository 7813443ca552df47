/*
 * Tracks a mine's remaining shield layers. Layer 1 or 2 shows the matching shield sprite and 0
 * hides it. Each Tanking call removes a layer, plays the break animation and sound, and refreshes
 * the sprite. Once the break animation finishes with no layers left, the whole object is
 * deactivated.
 */
using UnityEngine;

public class MineShieldSetup : MonoBehaviour {
	public tk2dSprite m_shield;
	public tk2dSpriteAnimator m_shieldBreakAnimator;

	int m_layer;
	
	public void SetShieldLayer(int layer) {
		m_shieldBreakAnimator.gameObject.SetActive(false);	// just for safe
		m_layer = layer;
		UpdateShieldSprite();
	}
	
	public bool Tankable {
		get {
			return m_layer > 0;
		}
	}
	
	public void UpdateShieldSprite() {
		// Values outside 0 to 2 fall through and leave the shield sprite as it was.
		switch (m_layer) {
		case 0:
			m_shield.gameObject.SetActive(false);
			break;
		case 1:
			m_shield.gameObject.SetActive(true);
			m_shield.SetSprite("effect_shield_lvl1");
			break;
		case 2:
			m_shield.gameObject.SetActive(true);
			m_shield.SetSprite("effect_shield_lvl2");
			break;
		}
	}
	
	public void Tanking() {
		// Going from 2 to 1 shows the level 1 sprite. Going from 1 to 0 hides the shield, and
		// onShieldDone later disables the object.
		m_layer--;
		m_shieldBreakAnimator.gameObject.SetActive(true);
		m_shieldBreakAnimator.Play();
		// Set, not added, so onShieldDone runs once per break however many hits came before.
		m_shieldBreakAnimator.AnimationCompleted = onShieldDone;
		UpdateShieldSprite();
		// sfx
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_SHIELD_BREAK);
	}
	
	void onShieldDone(tk2dSpriteAnimator _animator, tk2dSpriteAnimationClip _clip) {
		m_shieldBreakAnimator.gameObject.SetActive(false);
		if (m_layer <= 0) {
			gameObject.SetActive(false);
		}
	}
}
