/*
 * Yes/no popup that passes the choice to m_OnActionReturned, if set, before the normal closing
 * animation and destroy.
 */
using UnityEngine;

public class PopupRemoveActive : PopupBase {

	public System.Action<bool> m_OnActionReturned;

	public PopupRemoveActive () {}

	void OnYesClicked () {
		if (m_OnActionReturned != null) {
			m_OnActionReturned(true);
		}
		DestroyThePop();
	}

	void OnNoClicked () {
		if (m_OnActionReturned != null) {
			m_OnActionReturned(false);
		}
		DestroyThePop();
	}

}
