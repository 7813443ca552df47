/*
 * Popup that shows a map's final collection reward. m_closing, reset by setMapId, lets
 * DestroyThePop click and close only once per showing.
 */
using UnityEngine;

public class UnlockFinalCollectionInfo : UnlockBase {
	protected bool m_closing;
	
	public CollectionFinalReward m_info;

	public void setMapId( GlobalDefination.GameMap _mapId )
	{
		m_closing = false;
		m_info.setMapId( _mapId );
	}
	
	public override void DestroyThePop()
	{
		if (m_closing)
			return;

		AudioManager.Instance.PlaySoundEffect( Audio.SFX_BUTTON_CLICK );
		m_closing = true;

		base.DestroyThePop();
	}
	
}
