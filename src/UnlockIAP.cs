/*
 * A popup for a purchase reward. setMoney shows the reward type's icon, its text color and its
 * amount with group separators (1500 becomes "1,500" in an English culture). Opening plays the
 * purchase-success sound.
 */
using UnityEngine;

public class UnlockIAP : UnlockBase
{
	public tk2dSprite m_icon;
	public tk2dTextMesh m_textMesh;

	public void setMoney(GlobalDefination.MissionRewardType _type, int _amount)
	{
		m_icon.SetSprite (GameSystem.getPriceIconNameFromType (_type));
		m_textMesh.color = GameSystem.getPriceTextColorFromType (_type);
		m_textMesh.text = _amount.ToString ("N0");
	}

	public void setText(string _str){
		m_textMesh.text = _str;
	}

	protected override void PlaySoundSfx()
	{
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_IAP_SUCCESS);
		base.PlaySoundSfx();
	}
}
