using UnityEngine;

/// <summary>
/// A fish's card on the end-of-round screen: the fish's picture fitted to the card, its rarity's
/// tag, its kills in the round, and a "new" tag on a fish found for the first time.
/// </summary>
public class FishCard : MonoBehaviour
{
	public tk2dSprite m_fishSprite;
	public tk2dSprite m_rarityTag;
	public tk2dTextMesh m_rarityText;
	public tk2dTextMesh m_killText;
	public GameObject m_newTag;

	public void SetIsNew(bool _isNew)
	{
		m_newTag.SetActive(_isNew);
	}

	/// <summary>
	/// A common fish has no tag; the others have the tags of the mission rows.
	/// </summary>
	public void setRarity(GlobalDefination.FishRarity _rarity)
	{
		m_rarityTag.gameObject.SetActive(_rarity != GlobalDefination.FishRarity.COMMON);
		switch(_rarity)
		{
		case GlobalDefination.FishRarity.RARE:
			m_rarityTag.SetSprite("ui_tag_03");
			Util.Settk2dTextMesh(m_rarityText, Language.Get("UI_TAG_RARE"));
			break;
		case GlobalDefination.FishRarity.SPECIAL:
			m_rarityTag.SetSprite("ui_tag_02");
			Util.Settk2dTextMesh(m_rarityText, Language.Get("UI_TAG_SPECIAL"));
			break;
		case GlobalDefination.FishRarity.UNIQUE:
			m_rarityTag.SetSprite("ui_tag_04");
			Util.Settk2dTextMesh(m_rarityText, Language.Get("UI_TAG_UNIQUE"));
			break;
		}
	}

	public void SetNumFishKilled(int _num)
	{
		Util.Settk2dTextMesh(m_killText, "x" + _num.ToString("N0"));
	}

	/// <summary>
	/// The fish's sprite, scaled so that its longer side is _size.
	/// </summary>
	public void SetFishSprite(tk2dSpriteCollectionData _data, string _spriteName, float _size)
	{
		m_fishSprite.scale = Vector3.one;
		m_fishSprite.SetSprite(_data, _spriteName);
		Vector3 size = m_fishSprite.GetUntrimmedBounds().size;
		float longer = Mathf.Max(size.x, size.y);
		if(longer > 0f)
		{
			m_fishSprite.scale = Vector3.one * (_size / longer);
		}
	}
}
