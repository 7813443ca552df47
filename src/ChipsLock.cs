using UnityEngine;

/// <summary>
/// One card slot of a chips lock: the card's art (grey until the card has been found) and a mark
/// while the player lacks the copy it needs.
/// </summary>
public class ChipsLock : MonoBehaviour
{
	public tk2dBaseSprite m_sprite;
	public GameObject m_missingMark;

	public void setCardId(string _id, bool _owned, bool _found)
	{
		m_sprite.SetSprite(_found ? _id : _id + "_grey");
		m_missingMark.SetActive(!_owned);
	}
}
