/*
 * Wraps Chartboost interstitials, more-apps pages and rewarded videos at the default location, and
 * acts only when the player runs on iPhone or Android. A lazily created shared instance subscribes
 * to the SDK's dismiss and completion events in its constructor. Each play method shows a cached
 * ad if one is ready; otherwise it requests caching and returns false. The event handlers cache
 * again after each dismissal or completion, so a later play call can succeed.
 */
using UnityEngine;
using ChartboostSDK;

public class CBAgent {

	// MARK: Private Parameters

	protected static CBAgent m_instance;
	/// <summary>
	/// Set once in the constructor; when false, initListener and every public method return early,
	/// so other platforms never touch the SDK.
	/// </summary>
	protected bool m_runnable;
	protected System.Action m_completeVideoViewCallback;

	// MARK: CB Methods

	public CBAgent () {

		if ( Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android ) {

			m_runnable = true;
		}
		else {

			m_runnable = false;
		}

		initListener ();
	}

	public static CBAgent Instance {

		get {

			if ( m_instance == null ) {

				createInstanceIfNeed ();
			}

			return m_instance;
		}
	}

	public static void createInstanceIfNeed () {

		if ( m_instance == null ) {

			m_instance = new CBAgent ();
		}
	}

	private void initListener () {

		if ( !m_runnable ) {

			return;
		}

		Chartboost.didDismissInterstitial += didDismissInterstitial;
		Chartboost.didDismissMoreApps += didDismissMoreApps;
		Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
		Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
	}

	public void cacheInitials ( bool _interstitials, bool _moreApps, bool _rewardedVideo ) {

		if ( !m_runnable ) {

			return;
		}

		if ( _interstitials && !Chartboost.hasInterstitial ( CBLocation.Default ) ) {

			Chartboost.cacheInterstitial ( CBLocation.Default );
		}

		if ( _moreApps && !Chartboost.hasMoreApps ( CBLocation.Default ) ) {

			Chartboost.cacheMoreApps ( CBLocation.Default );
		}
		
		if ( _rewardedVideo && !Chartboost.hasRewardedVideo ( CBLocation.Default ) ) {
			
			Chartboost.cacheRewardedVideo ( CBLocation.Default );
		}
	}

	public bool playInterstitials () {

		if ( !m_runnable ) {

			return false;
		}

		if ( Chartboost.hasInterstitial ( CBLocation.Default ) ) {

			Chartboost.showInterstitial ( CBLocation.Default );

			return true;
		}
		else {

			// Nothing is ready, so this starts a load and the caller gets false; a later call may
			// then find the ad cached.
			Chartboost.cacheInterstitial ( CBLocation.Default );
		}

		return false;
	}

	public bool playMoreApps () {
		
		if ( !m_runnable ) {
			
			return false;
		}

		if ( Chartboost.hasMoreApps ( CBLocation.Default ) ) {

			Chartboost.showMoreApps ( CBLocation.Default );

			return true;
		}
		else {
			
			Chartboost.cacheMoreApps ( CBLocation.Default );
		}

		return false;
	}

	public bool playVideoAds ( System.Action _callback ) {
		
		if ( !m_runnable ) {
			
			return false;
		}

		if ( Chartboost.hasRewardedVideo ( CBLocation.Default ) ) {
			
			// Stored before showing so didCompleteRewardedVideo can run it; a newer call replaces
			// any callback still pending.
			m_completeVideoViewCallback = _callback;
			
			Chartboost.showRewardedVideo ( CBLocation.Default );
			
			return true;
		}
		else {
			
			Chartboost.cacheRewardedVideo ( CBLocation.Default );
		}
		
		return false;
	}

	// MARK: CB Events

	private void didDismissInterstitial ( CBLocation _location ) {

		Chartboost.cacheInterstitial ( _location );
	}
	
	private void didDismissMoreApps ( CBLocation _location ) {

		Chartboost.cacheMoreApps ( _location );
	}

	private void didDismissRewardedVideo ( CBLocation _location ) {

		Chartboost.cacheRewardedVideo ( _location );
	}

	/// <summary>
	/// _amount is ignored. The callback runs once and is then cleared, so a repeated completion
	/// event does nothing, while a dismissal without completion leaves it stored.
	/// </summary>
	private void didCompleteRewardedVideo ( CBLocation _location, int _amount ) {
		
		Chartboost.cacheRewardedVideo ( _location );
		
		if ( m_completeVideoViewCallback != null ) {
			
			m_completeVideoViewCallback.Invoke ();
			
			m_completeVideoViewCallback = null;
		}
	}
}
