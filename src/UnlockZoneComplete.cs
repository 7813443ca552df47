/*
 * Fills the zone-completion popup with the map's power item animation and its localized title and
 * description, and logs an analytics event. It plays the completion sound.
 */
using UnityEngine;

public class UnlockZoneComplete : UnlockBase {

	public tk2dSpriteAnimator m_itemPic;
	public tk2dTextMesh m_itemTitle;
	public tk2dTextMesh m_itemDesc;

	public override void ReadyThePop()
	{
		base.ReadyThePop ();
	}
	
	public void setZone(GlobalDefination.GameMap _mapId)
	{
		var powerItemData = FishManager.Instance.getPowerItemDataFromMap(_mapId);
		m_itemPic.Play(powerItemData.ani_name);
		// The language keys are the map's enum name plus a suffix, so a map named X reads X_PNAME
		// and X_PDESC.
		Util.Settk2dTextMesh(m_itemTitle, Language.Get( _mapId.ToString() + "_PNAME" ));
		Util.Settk2dTextMesh(m_itemDesc, Language.Get( _mapId.ToString() + "_PDESC"));
		
		GAAgent.Instance.sendEvent("Unlock", Language.Get( _mapId.ToString() + "_PNAME" ), "GameCount", GameDataManager.getTotalPlayCount());
	}

	protected override void PlaySoundSfx() {
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.UI_ZONE_UNLOCK_COMPLETE);
	}
}
