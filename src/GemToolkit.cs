/*
 * Shows the player's banked gem count and sends the player to the gem page of the shop. ToShop
 * picks the page, then asks the live PlayerControlSystem to open the shop, or loads the shop scene
 * when no instance is ready.
 */
using UnityEngine;

public class GemToolkit : MonoBehaviour {
    public tk2dTextMesh m_text;
    
    
	// Use this for initialization
	void Start () {
        if (GameSystem.Instance.m_isDataLoaded)
            this.UpdateText();
    }

    public void UpdateText()
    {
        Util.Settk2dTextMesh(m_text, GameDataManager.GemEarnBank.ToString("N0"));
    }

    public void GoToShop()
    {
        ToShop();
    }

    public static void ToShop()
    {
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.UI_GOTO_SHOP_PREMIUM);
		GameSystem.ShopSelectionPaging = GlobalDefination.ShopSelectionPage.GEM;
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
