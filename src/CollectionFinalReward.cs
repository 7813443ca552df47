/*
 * Shows the final reward of one map's collection. refresh loads the map's power item animation,
 * builds text keys from the map enum name, and marks the reward locked or unlocked depending on
 * whether the map's fish set is complete.
 */
using UnityEngine;

public class CollectionFinalReward : MonoBehaviour
{
	public GlobalDefination.GameMap m_mapId;
	public tk2dSpriteAnimator m_icon;
	public GameObject m_shineEffect;
	public tk2dTextMesh m_titleText;
	public tk2dTextMesh m_descText;
	public tk2dTextMesh m_statusText;

	// Use this for initialization
	private void Start ()
	{
		// Uses m_mapId as set before Start; calling setMapId later needs an explicit refresh.
		refresh();
	}

	public void setMapId(GlobalDefination.GameMap _mapId)
	{
		m_mapId = _mapId;
	}
	
	public void refresh()
	{
		PowerItemData data = FishManager.Instance.getPowerItemDataFromMap(m_mapId);
		m_icon.Play(data.ani_name);
		// Keys are the enum name plus a suffix, so each map needs its own "_PNAME" and "_PDESC"
		// entries.
		Util.Settk2dTextMesh(m_titleText, Language.Get(m_mapId.ToString() + "_PNAME"));
		Util.Settk2dTextMesh(m_descText, Language.Get(m_mapId.ToString() + "_PDESC"));
        string _status = string.Empty;
		if(FishManager.Instance.isFishSetComplete(m_mapId))
		{
			_status = Language.Get("COLLECT_P_UNLOCK");
		}
		else
		{
			// Only the locked branch changes the shine effect; the unlocked branch leaves it as it
			// is.
			m_shineEffect.SetActive(false);
			_status = Language.Get("COLLECT_P_LOCK");
		}
		Util.Settk2dTextMesh(m_statusText, _status);
	}
}
