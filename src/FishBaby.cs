/*
 * A fish that starts at a random tilt, moves left in its local frame at m_speed, and returns to
 * the pool once it passes the left or right boundary by more than 5 units. Each death path adds
 * combo points, plays effects and sound, then releases the fish to the pool and deregisters it
 * from FishManageManager.
 */
using UnityEngine;
using System.Collections;

public class FishBaby : FishCreature {

	public RangeFloatClass m_rangeAngle;
	private float gapToRemove = 5; //from border to remove

	public override void OnInit ()
	{
		Vector3 angles = m_myTransform.localEulerAngles;
		// Only z is replaced, and the tilt is set before the base initialisation runs.
		angles.z = m_rangeAngle.getValue;
		m_myTransform.localEulerAngles = angles;
		base.OnInit ();
	}

	public override void onUpdateFunction ()
	{
		// With BoundaryRight 20, removal starts once x reaches 25, so the fish is fully off
		// screen.
		if(m_myTransform.position.x - gapToRemove >= MonoSingleton<LevelControlManager>.Instance.BoundaryRight
		   || m_myTransform.position.x + gapToRemove <= MonoSingleton<LevelControlManager>.Instance.BoundaryLeft) {
			MonoSingleton<LevelControlManager>.Instance.Pooling.ReleaseElement(gameObject,false);
			MonoSingleton<FishManageManager>.Instance.removeCreature(this);
		}
		m_myTransform.Translate(Vector3.left * m_speed * Time.smoothDeltaTime);
	}

	public override bool Dead (bool _killStreak = true)
	{
		// A false from OnDead refuses the death, so no effects or scoring happen and false is
		// passed back.
		if (!base.OnDead (m_mainCollider)) {
			return false;
		}
		// Turning off the collider stops further hits before release.
		m_mainCollider.enabled = false;
		Singleton<EffectSystem>.Instance.CreateFishDie(gameObject.transform.position,IsGoldFishContainCoin,m_size);
		MonoSingleton<LevelControlManager>.Instance.Combo.AddCombo(m_point, true);
		//play die sfx
		if(this.m_dieSFX != SoundEffectList.None)
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(m_dieSFX);
		
		MonoSingleton<LevelControlManager>.Instance.Pooling.ReleaseElement(gameObject,false);
		MonoSingleton<FishManageManager>.Instance.removeCreature(this);
		return true;
	}

	protected override IEnumerator startEletricDie (bool _killStreak)
	{
		MonoSingleton<LevelControlManager>.Instance.Combo.AddCombo(m_point, true);
		Singleton<EffectSystem>.Instance.CreateFishEletricEffect(gameObject.transform.position,getGoldFishEffectBySize());
		// The electric effect shows for 0.3 seconds before the normal death effect and release.
		yield return new WaitForSeconds(0.3f);
		Singleton<EffectSystem>.Instance.CreateFishDie(gameObject.transform.position,IsGoldFishContainCoin,m_size);
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(m_dieSFX);
		MonoSingleton<LevelControlManager>.Instance.Pooling.ReleaseElement(gameObject,false);
		MonoSingleton<FishManageManager>.Instance.removeCreature(this);
	}
}
