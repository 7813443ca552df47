/*
 * An unlock popup with its own sound that, once the entry tween ends, calls changeOutlook on the
 * player character.
 */
using UnityEngine;

public class UnlockMaster : UnlockBase
{
	protected override void PlaySoundSfx()
	{
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.UI_ZONE_UNLOCK);
	}

	protected override void OnAppearingDone()
	{
		base.OnAppearingDone();
		MonoSingleton<PlayerControlSystem>.Instance.m_playerChar.changeOutlook();
	}
}
