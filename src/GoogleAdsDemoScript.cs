/*
 * A Unity demo panel for an ads agent. On Start it creates the agent singleton if needed and
 * initializes banner, interstitial, video and more-apps ads. Each OnGUI pass then draws a
 * full-screen column of controls that call that agent. The msg field is the shared status line:
 * button results and the later video callback write it, and the next GUI pass shows it at the top.
 */
using UnityEngine;

public class GoogleAdsDemoScript : MonoBehaviour {

	/// <summary>
	/// Status text shown at the top of the panel; unset until a button or the video callback
	/// assigns it.
	/// </summary>
	protected string msg;
	protected string m_bannerName = "Default";
	protected string m_interstitialsName = "Default";

	private void Start () {
		//Setting targetFramerate here cause OnGui Method will consuming more resources CPU for caculate OnGUI
		Application.targetFrameRate = 60;

		// Runs before the init calls so that Instance has an object for them to use.
		GoogleAdsAgent.createInstanceIfNeed ();
		GoogleAdsAgent.Instance.initBanner ();
		GoogleAdsAgent.Instance.initInterstitials ();
		GoogleAdsAgent.Instance.initVideoAds ();
		GoogleAdsAgent.Instance.initMoreApps ();
	}
	
	private void OnGUI () {

		GUILayout.BeginArea (new Rect (0.0f, 0.0f, Screen.width, Screen.height));

		GUILayout.FlexibleSpace ();

		GUILayout.Label (msg);

		GUILayout.Space(5);
		GUILayout.Label("Banners Ads");

		//Demo Buildin Banner
		GUILayout.BeginHorizontal ();
		// TextField returns the edited text each pass, so assigning it back is what keeps the
		// typing.
		m_bannerName = GUILayout.TextField(m_bannerName, GUILayout.Height(50));
		if( GUILayout.Button("show Banner", GUILayout.Height(50) )){
			GoogleAdsAgent.Instance.showBanner( m_bannerName );
		}
		GUILayout.EndHorizontal ();

		GUILayout.BeginHorizontal ();
		if( GUILayout.Button("hide Banner", GUILayout.Height(50) )){
			GoogleAdsAgent.Instance.hideBanner( m_bannerName);
		}
		if( GUILayout.Button("delete All Banner", GUILayout.Height(50) )){
			GoogleAdsAgent.Instance.deleteAllBanner( );
		}
		GUILayout.EndHorizontal ();

		//Demo Buildin Interstitials
		GUILayout.Space(5);
		GUILayout.Label("Interstitials Ads");
		GUILayout.BeginHorizontal ();
		m_interstitialsName = GUILayout.TextField(m_interstitialsName, GUILayout.Height(50));
		if( GUILayout.Button("Show Interstitials", GUILayout.Height(50) )){
			// The show call runs inside Format, so whatever it returns appears after the name in
			// the message.
			msg = string.Format ("Interstitials Ads [{0}] - {1}", m_interstitialsName, GoogleAdsAgent.Instance.showInterstitials( m_interstitialsName));
		}
		GUILayout.EndHorizontal ();

		//Demo Buildin VideoAds
		GUILayout.Space (5);
		GUILayout.Label ("Video Ads");
		GUILayout.BeginHorizontal ();
		if (GUILayout.Button ("Show Video Ads", GUILayout.Height (50))) {
			// This result only says whether playback started; the outcome arrives later through
			// onVideoAdsCallback, which overwrites msg.
			if(GoogleAdsAgent.Instance.showVideoAds( onVideoAdsCallback )){
				msg = string.Format ("Playing VideoAds");
			}else{
				msg = string.Format ("VideoAds Not available");
			}
		}
		GUILayout.EndHorizontal ();

		//Demo Buildin MoreApps
		GUILayout.Space(5);
		GUILayout.Label("More Apps");
		if( GUILayout.Button("Init More Apps", GUILayout.Height(50) )){
			GoogleAdsAgent.Instance.initMoreApps();
		}
		if( GUILayout.Button("Show More Apps", GUILayout.Height(50) )){
			msg = string.Format ("Show More Apps - {0}",GoogleAdsAgent.Instance.showMoreApps( ));
		}

		//Demo Quit App
		GUILayout.Space(5);
		if( GUILayout.Button ("Quit", GUILayout.Height (50))) {
			Application.Quit ();
		}
		
		// Together with the first FlexibleSpace, this centers the controls vertically in the area.
		GUILayout.FlexibleSpace ();

		GUILayout.EndArea ();
	}
	
	/// <summary>
	/// Replaces the "Playing VideoAds" text with the reported result once the video ends.
	/// </summary>
	private void onVideoAdsCallback( bool _success){
		msg = "Video Play Success??? : "+_success;
	}
}
