using UnityEngine;

/// <summary>
/// The menu's parts that popups reach: the card inventory and the background.
/// </summary>
public class MainMenuControl : MonoSingleton<MainMenuControl>
{
	public CardInventory m_cardInventory;
	public MainMenuBgController m_bgController;

	// The menu's settings and Google Play buttons.
	public void onSettingsClicked()
	{
		PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.SETTINGS, GlobalDefination.PopInsertType.IMMEDIATE, GlobalDefination.PopUpMethod.MOVE_TOP_CENTER);
	}

	public void onGooglePlayClicked()
	{
		PopupSystem.Instance.OpenPop(PopupSystem.PopupWindowType.GOOGLE_PLAY, GlobalDefination.PopInsertType.IMMEDIATE, GlobalDefination.PopUpMethod.MOVE_TOP_CENTER);
	}
}
