/*
 * Shows banked gold with "N0" grouping and sends the player to the coin page of the shop. Under an
 * English culture, 1234567 shows as 1,234,567. Start fills the text only once game data has
 * loaded.
 */
using UnityEngine;

public class GoldBankToolkit : MonoBehaviour {
    public tk2dTextMesh m_goldBankText;
    
	// Use this for initialization
	void Start () {
        if (GameSystem.Instance.m_isDataLoaded)
            this.UpdateGoldBank();
    }
    
    public void UpdateGoldBank()
    {
        m_goldBankText.text = GameDataManager.GoldEarnBank.ToString("N0");
    }

    public void GoToShop()
    {
        ToShop();
    }

    public static void ToShop()
    {
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.UI_GOTO_SHOP_PREMIUM);
		GameSystem.ShopSelectionPaging = GlobalDefination.ShopSelectionPage.COIN;
		if (MonoSingleton<PlayerControlSystem>.isInstanceReady)
		{
			MonoSingleton<PlayerControlSystem>.Instance.onClickShopButtons();
		}
		else
		{
            GameSystem.Instance.LoadScene(GlobalDefination.GameScene.SHOP, true);
		}
    }
}
