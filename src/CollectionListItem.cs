using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A fish's slot on a collection row, set in the editor to a fish of a map: a found fish (one the
/// player has killed) shows its picture, name and kills; one not found yet shows its grey picture
/// ("_grey" suffix) and no name. Refreshed when it starts.
/// </summary>
public class CollectionListItem : MonoBehaviour
{
	public GlobalDefination.GameMap m_mapId;
	public string m_fishName;
	public tk2dBaseSprite m_sprite;
	public tk2dTextMesh m_nameText;
	public tk2dTextMesh m_killText;

	private void Start()
	{
		refresh();
	}

	public void refresh()
	{
		FishCollection fish;
		Dictionary<string, FishCollection> kills = GameDataManager.getFishKillDataFromMap(m_mapId);
		if(kills.TryGetValue(m_fishName, out fish))
		{
			m_sprite.SetSprite(m_fishName);
			Util.Settk2dTextMesh(m_nameText, Language.Get(m_fishName, "fish_name"));
			Util.Settk2dTextMesh(m_killText, fish.m_killCount.ToString("N0"));
			m_killText.color = MonoSingleton<ColorSetting>.Instance.getColor(ColorTag.COLLECTION_CHIP_FOUND_COLOR);
		}
		else
		{
			m_sprite.SetSprite(m_fishName + "_grey");
			Util.Settk2dTextMesh(m_nameText, Language.Get("UI_UNKNOWN"));
			Util.Settk2dTextMesh(m_killText, "0");
			m_killText.color = MonoSingleton<ColorSetting>.Instance.getColor(ColorTag.COLLECTION_CHIP_NOTFOUND_COLOR);
		}
	}
}
