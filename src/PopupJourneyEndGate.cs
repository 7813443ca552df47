/*
 * A popup whose feedback button opens a store page.
 */
using UnityEngine;

public class PopupJourneyEndGate : PopupBase {

	private void onFeedbackClick(){
		Application.OpenURL("market://details?id=com.evmevan.obmevel");
	}

}
