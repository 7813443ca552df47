/*
 * Popup naming an item and the level that unlocks it, with the level drawn as sprite digits.
 */
using UnityEngine;

public class PopupInstantUnlockBasic : PopupBase
{

    public ComboSpriteNumber m_levelNumber;
    public tk2dTextMesh m_description;

	public PopupInstantUnlockBasic() { }

    public void SetLevelRequiredToUnlock(int level)
    {
        m_levelNumber.PlayNumber(level, false);    
    }
   
    public void SetUnlockItemName(string _name)
    {
        // The item name fills the placeholder in the localized message.
        Util.Settk2dTextMesh(m_description, string.Format(Language.Get("POP_MSG_UNLOCK_BASIC"), _name));
    }

}
