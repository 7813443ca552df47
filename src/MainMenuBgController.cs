using System;
using UnityEngine;

/// <summary>
/// The menu's background. When the friend list comes back (or is cleared at a log out), the parts of
/// the background that show friends hear of it through m_onFriendListReturned.
/// </summary>
public class MainMenuBgController : MonoBehaviour
{
	public Action m_onFriendListReturned;

	public void onSuccessReturnFriendList()
	{
		if (m_onFriendListReturned != null)
			m_onFriendListReturned();
	}
}
