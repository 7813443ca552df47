using UnityEngine;

/// <summary>
/// The hunter riding the player's mine: from level MASTER_HUNTER_LVL on, a master hunter, who wears
/// the master's outfit.
/// </summary>
public class PlayerCharacter : MonoBehaviour
{
	public tk2dSprite m_sprite;
	public string m_outlookSprite = "hunter";
	public string m_masterOutlookSprite = "hunter_master";

	void Start()
	{
		changeOutlook();
	}

	public void changeOutlook()
	{
		m_sprite.SetSprite(GameDataManager.PlayerLevel >= GlobalDefination.MASTER_HUNTER_LVL ? m_masterOutlookSprite : m_outlookSprite);
	}
}
