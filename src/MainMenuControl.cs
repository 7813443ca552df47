using UnityEngine;

/// <summary>
/// The menu's parts that popups reach: the card inventory and the background.
/// </summary>
public class MainMenuControl : MonoSingleton<MainMenuControl>
{
	public CardInventory m_cardInventory;
	public MainMenuBgController m_bgController;
}
