/*
 * Fills a zone-unlock popup with the map's logo sprite and localized name, sends an analytics
 * event with the total play count, and plays the zone-unlock sound.
 */
using UnityEngine;

public class UnlockZone : UnlockBase 
{
	public tk2dBaseSprite m_spriteLogo;
	public tk2dTextMesh m_zoneName;

	public void SetUnlockZone(GlobalDefination.GameMap map)
	{
		var mapData = MonoSingleton<ShopSystem>.Instance.getMapDataFromType(map);
		m_spriteLogo.SetSprite( mapData.unlock_sprite );
		Util.Settk2dTextMesh( m_zoneName, Language.Get(map.ToString()) );
		GAAgent.Instance.sendEvent("Unlock", Language.Get(map.ToString()), "GameCount", GameDataManager.getTotalPlayCount());
	}

	protected override void PlaySoundSfx() {
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.UI_ZONE_UNLOCK);
	}
}
