using UnityEngine;

/// <summary>
/// A fish's picture on a mission row.
/// </summary>
public class MissionFishCard : MonoBehaviour
{
	public tk2dBaseSprite m_fishSprite;

	public void SetFishSprite(tk2dSpriteCollectionData _data, string _spriteName)
	{
		m_fishSprite.SetSprite(_data, _spriteName);
	}
}
