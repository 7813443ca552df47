/*
 * Fills an unlock display derived from UnlockBase with a weapon's or a shop utility's sprite and
 * shop-localized name, and plays the weapon-unlock sound when UnlockBase calls its override.
 */
using UnityEngine;

public class UnlockWeapon : UnlockBase
{
    public tk2dSpriteCollectionData m_shopUtility;
    public tk2dBaseSprite m_weaponSprite;
    public tk2dTextMesh m_weaponName;

    public void SetUnlockWeapon(GlobalDefination.PowerType type)
    {
        string weaponSpriteName = GameSystem.Instance.GetMineSpriteNameByPowerType(type);
        m_weaponSprite.SetSprite(weaponSpriteName);
        Util.Settk2dTextMesh(m_weaponName, Language.Get(type.ToString(), "shop"));
    }

    public void SetUnlockUtility(GlobalDefination.ShopUtility utility)
    {
        // ENGINE only logs a warning and returns, leaving the sprite and name unchanged.
        if (utility == GlobalDefination.ShopUtility.ENGINE)
        {
            UnityEngine.Debug.LogWarning("this is impossible, ENGINE HAS NO CHANCE TO BE UNLOCKED!");
            return;
        }
        ShopUtilityData data = MonoSingleton<ShopSystem>.Instance.getUtilityDataFromType(utility);
        // Takes the second entry of the utility's sprite names from the m_shopUtility collection.
        m_weaponSprite.SetSprite(m_shopUtility, data.sprite_name[1]);
        Util.Settk2dTextMesh(m_weaponName, Language.Get(utility.ToString(), "shop"));
    }

    protected override void PlaySoundSfx()
    {
        MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.UI_WEAPON_UNLOCK);
    }
}
