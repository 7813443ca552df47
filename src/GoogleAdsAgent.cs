using UnityEngine;
using System;
using System.Collections.Generic;
using GoogleMobileAds;
using GoogleMobileAds.Api;

/// <summary>
/// Lazily created singleton for banners, interstitials, the shared rewarded video and Chartboost
/// more-apps. Off Android and iOS every public call returns early or returns false.
/// </summary>
public class GoogleAdsAgent
{
	// Variables
	protected static GoogleAdsAgent	m_instance;
	protected bool			m_runnable;
	/// <summary>
	/// Set by the reward event and read when the video closes. It is reset before each show and
	/// after the callback runs, so a later close cannot report an old reward.
	/// </summary>
	protected bool			m_isVideoAdsRewarding;

	// Banners, interstitial and video ads id variables
	protected Dictionary<string, BannerView> 		m_banners;
	/// <summary>
	/// Keyed by the name from the settings. These dictionaries are only allocated on mobile, so any
	/// access must come after the m_runnable check.
	/// </summary>
	protected Dictionary<string, InterstitialAd>	m_interstitials;

	private RewardBasedVideoAd m_videoAds;
	
	/// <summary>
	/// Held only between a successful show and the next close. It is cleared after one call, so it
	/// fires at most once per show.
	/// </summary>
	private Action<bool> m_videoAdsCallback;

	// Constructor
	public GoogleAdsAgent()
	{
		// When we build for non-mobile platform, we call every agent in dummy mode
		if (Application.platform == RuntimePlatform.Android ||
			Application.platform == RuntimePlatform.IPhonePlayer)
		{
			m_runnable = true;

			m_banners = new Dictionary<string, BannerView>();
			m_interstitials = new Dictionary<string, InterstitialAd>();
		}
		else
		{
			m_runnable = false;
		}
	}

	// Get the current instance
	public static GoogleAdsAgent 	Instance
	{
		get
		{
			if (m_instance == null)
			{
				createInstanceIfNeed();
			}

			return m_instance;
		}
	}

	/// <summary>
	/// Create Google Ads Agent instance
	/// </summary>
	public static void createInstanceIfNeed()
	{
		if (m_instance == null)
		{
			m_instance = new GoogleAdsAgent();
		}
	}

	// Register Banners
	// Banner settings that pulled from GoogleAdsSettings
	// that contains name, appId, and position.
	public void initBanner()
	{
		if(!m_runnable)
		{
			return;
		}
		
		List<BannerData> bannerDatas = GoogleAdsSettings.getBannersData();
		if(bannerDatas != null)
		{
			for(int i = 0; i < bannerDatas.Count; i++)
			{
				// Dictionary.Add throws if two banners share a name or if this runs twice, so call
				// it once per agent.
				m_banners.Add(bannerDatas[i].m_name, initBanner(bannerDatas[i]));
			}
		}
	}

	// Create banner and load the ads if it should be shown on load
	protected BannerView initBanner(BannerData _data)
	{
		if(GoogleAdsSettings.isLogging)
		{
			Debug.Log("initBanner: " + _data.ToString());
		}

		BannerView bannerView = new BannerView( _data.AdId, 
												_data.m_isSmartBanner ?  AdSize.SmartBanner : AdSize.Banner,
												_data.m_bannerPosition);

		// Banners not marked show-on-load are created empty and only request an ad when showBanner
		// is called.
		if(_data.m_showOnLoad)
		{
			AdRequest request = new AdRequest.Builder().Build();
			bannerView.LoadAd(request);
		}

		return bannerView;
	}

	// Hide banner from screen
	public void hideBanner(string _name)
	{
		if(!m_runnable)
		{
			return;
		}

		if(GoogleAdsSettings.isLogging)
		{
			Debug.Log("hideBanner: " + _name);
		}

		if(m_banners.ContainsKey(_name))
		{
			m_banners[_name].Hide();
		}
	}

	// Show banner on the screen, and create it if it's not 
	// available in the current dictionary
	// it will load ads when the banner is created, and load another
	// ads when the banner is dispalyed
	public void showBanner(string _name)
	{
		if(!m_runnable)
		{
			return;
		}

		if(GoogleAdsSettings.isLogging)
		{
			Debug.Log("showBanner: " + _name);
		}

		if(m_banners.ContainsKey(_name))
		{
			m_banners[_name].Show();
			// A new request on every show, so each showing can display a new ad.
			m_banners[_name].LoadAd(new AdRequest.Builder().Build());
		}
		else
		{
			BannerData bannerData = GoogleAdsSettings.getBannerDataByName(_name);
			if(bannerData != null)
			{
				m_banners.Add(_name, initBanner(bannerData)); 
				m_banners[_name].Show();
				m_banners[_name].LoadAd(new AdRequest.Builder().Build());
			}
		}
	}

	// Destroy & delete all avaliable banners
	public void deleteAllBanner()
	{
		if(!m_runnable)
		{
			return;
		}

		if(GoogleAdsSettings.isLogging)
		{
			Debug.Log("deleteAllBanner");
		}

		foreach(var banner in m_banners)
		{
			banner.Value.Destroy();
		}
		m_banners.Clear();
	}

	// Register interstitials
	// Interstitial setting that contains name and appId.
	public void initInterstitials()
	{
		if(!m_runnable)
		{
			return;
		}

		List<InterstitialData> interstitialDatas = GoogleAdsSettings.getInterstitialsData();
		if(interstitialDatas != null)
		{
			for(int i = 0; i < interstitialDatas.Count; i++)
			{
				// A repeated name throws here, the same as for banners.
				m_interstitials.Add(interstitialDatas[i].m_name, CreateInterstitials(interstitialDatas[i].AdId));
			}
		}
	}

	// Pass appId and create interstitials.
	// This will load ads.
	InterstitialAd CreateInterstitials(string _id)
	{
		InterstitialAd interstitialNew = new InterstitialAd(_id);
		
		// Called when the ad is closed.
		interstitialNew.OnAdClosed += OnInterstitialsClosed;
		
		AdRequest request = new AdRequest.Builder().Build();
		interstitialNew.LoadAd(request);

		return interstitialNew;
	}

	// Destroy the closed interstitials
	void OnInterstitialsClosed(object sender, EventArgs args)
	{
		if(GoogleAdsSettings.isLogging)
		{
			Debug.Log("onInterstitialsClosed. ");
		}

		((InterstitialAd)sender).Destroy();
	}

	// Returns a bool value if the ads are loaded
	public bool isInterstitialsAvailable(string _name)
	{
		if(!m_runnable)
		{
			return false;
		}
		else if(m_interstitials.ContainsKey(_name))
		{
			return m_interstitials[_name].IsLoaded();
		}

		return false;
	}

	// If the interstitials is ready to display and available, show it on the screen
	// and re-create it immediately, so it can keep loading more ads.
	// if the ads is not available, then it will load new ads,
	public bool showInterstitials(string _name)
	{
		if(!m_runnable)
		{
			return false;
		}
		
		if(GoogleAdsSettings.isLogging)
		{
			Debug.Log("showInterstitials: " + _name);
		}

		if(m_interstitials.ContainsKey(_name))
		{
			// When not loaded, the same object is asked to load again and false is returned, so
			// the caller must retry later.
			if(m_interstitials[_name].IsLoaded())
			{
				m_interstitials[_name].Show();

				// Re-create instance after we show the popup ads,
				// to keep filling up the popup (buffering)
				string _id = GoogleAdsSettings.getInterstitialIdByName(_name);
				if(!string.IsNullOrEmpty(_id))
				{
					// Swap in a new, loading ad right after showing. If the name has no id in the
					// settings, the shown ad stays in the dictionary.
					m_interstitials[_name] = CreateInterstitials(_id);
				}

				return true;
			}
			else
			{
				m_interstitials[_name].LoadAd(new AdRequest.Builder().Build());
			}
		}
		else
		{
			string _id = GoogleAdsSettings.getInterstitialIdByName(_name);
			if(!string.IsNullOrEmpty(_id))
			{
				// An unknown name is registered on its first call, but the call still returns
				// false because the new ad has only started loading.
				m_interstitials.Add(_name, CreateInterstitials(_id)); 
			}
		}

		return false;
	}

	// Req video ads
	public void initVideoAds()
	{
		CreateVideoRequest();
	}

	// returns true if video ads is avaliable
	public bool isVideoAvailable()
	{
		if(!m_runnable)
		{
			return false;
		}

		if(m_videoAds != null && m_videoAds.IsLoaded())
		{
			return true;
		}
		else
		{
			// Checking availability also triggers a reload, so each false result issues another
			// LoadAd.
			CreateVideoRequest();
			return false;
		}
	}
	
	// returns true if video ads is avaliable and start showing it.
	public bool showVideoAds(Action<bool> _callback)
	{
		if(!m_runnable)
		{
			return false;
		}

		if(m_videoAds != null && m_videoAds.IsLoaded())
		{
			m_videoAdsCallback = _callback;
			m_isVideoAdsRewarding = false;
			m_videoAds.Show();
			return true;
		}
		else
		{
			CreateVideoRequest();
			return false;
		}
	}
	
	// create this instance and provide a listener
	// this will create a new video ads instance and start loading
	private void CreateVideoRequest()
	{
		if(!m_runnable)
		{
			return;
		}

		// RewardBasedVideoAd is a shared singleton. The null check attaches the handlers once, so
		// repeated requests do not stack them.
		if(m_videoAds == null)
		{
			m_videoAds = RewardBasedVideoAd.Instance;
			m_videoAds.OnAdRewarded += OnVideoAdRewarded;
			m_videoAds.OnAdClosed += OnVideoAdClosed;
		}

		m_videoAds.LoadAd(new AdRequest.Builder().Build(), GoogleAdsSettings.getVideoId());
	}

	// Signal that the user has seen the ads and has been rewarded.
	private void OnVideoAdRewarded(object sender, Reward reward)
	{
		if(GoogleAdsSettings.isLogging)
		{
			Debug.Log("OnVideoAd Rewarded Now");
		}
		
		m_isVideoAdsRewarding = true;
	}

	// When an ad is closed, regardless that the ad is finished or canceled it will execute this callback
	private void OnVideoAdClosed(object sender, EventArgs args)
	{
		if(GoogleAdsSettings.isLogging)
		{
			Debug.Log("OnVideoAd Close Now");
		}
		
		// Report the result before reloading. If the reward event has not fired by close, the
		// callback receives false.
		returnVideoAdsCallback();
		CreateVideoRequest();
	}
	
	private void returnVideoAdsCallback()
	{
		if(m_videoAdsCallback != null)
		{
			m_videoAdsCallback(m_isVideoAdsRewarding);
			m_videoAdsCallback = null;
			m_isVideoAdsRewarding = false;
		}
	}
	
	// Init chartboost more apps
	public void initMoreApps()
	{
		// This method has no m_runnable check. It relies on Chartboost's initialized flag so that
		// Create and the dismiss handler happen only once.
		if(!ChartboostSDK.CBExternal.isInitialized())
		{
			ChartboostSDK.Chartboost.Create ();
			ChartboostSDK.Chartboost.didDismissMoreApps+=Chartboost_didDismissMoreApps;

			// at first change the scene we immediately request this one
			ChartboostSDK.Chartboost.cacheMoreApps(ChartboostSDK.CBLocation.Default);
		}
	}

	// Request More Apps
	public void cacheMoreApps()
	{
		if(!m_runnable)
		{
			return;
		}

		if (!ChartboostSDK.Chartboost.hasMoreApps(ChartboostSDK.CBLocation.Default)) 
		{
			ChartboostSDK.Chartboost.cacheMoreApps(ChartboostSDK.CBLocation.Default);
		}
	}

	private void Chartboost_didDismissMoreApps (ChartboostSDK.CBLocation _location)
	{
		if(GoogleAdsSettings.isLogging)
		{
			UnityEngine.Debug.Log("re-cached More Apps");
		}
		
		// Refill the cache for the dismissed location so the next showMoreApps finds content.
		ChartboostSDK.Chartboost.cacheMoreApps(_location);
	}
	
	// Show more apps ( enhanced ad chartboost )
	public bool showMoreApps()
	{
		if(!m_runnable)
		{
			return false;
		}

		if (ChartboostSDK.Chartboost.hasMoreApps(ChartboostSDK.CBLocation.Default)) 
		{	
			ChartboostSDK.Chartboost.showMoreApps(ChartboostSDK.CBLocation.Default);
			// Start caching the next one straight away, as with interstitials.
			ChartboostSDK.Chartboost.cacheMoreApps(ChartboostSDK.CBLocation.Default);
			return true;
		}

		ChartboostSDK.Chartboost.cacheMoreApps(ChartboostSDK.CBLocation.Default);

		return false;
	}
}

[Serializable]
public class BannerData
{
	public string m_name;
	public string m_iOSId;
	public string m_androidId;

	public AdPosition m_bannerPosition;
	public bool m_isSmartBanner;
	public bool m_showOnLoad;

	public string AdId
	{
		get
		{
			return (Application.platform == RuntimePlatform.IPhonePlayer) ? m_iOSId : m_androidId;
		}
	}

	override public string ToString() 
	{
		return string.Format("[BannerData: AdId={0} IsSmartBanner={1} BannerPosition={2} ShowOnLoad={3}]", AdId, m_isSmartBanner, m_bannerPosition, m_showOnLoad);
	}
}

[Serializable]
public class InterstitialData
{
	public string m_name;
	public string m_iOSId;
	public string m_androidId;

	public string AdId
	{
		get
		{
			return (Application.platform == RuntimePlatform.IPhonePlayer) ? m_iOSId : m_androidId;
		}
	}
}

[Serializable]
public class VideoAdData
{
	public string m_iOSId;
	public string m_androidId;

	public string AdId
	{
		get
		{
			return (Application.platform == RuntimePlatform.IPhonePlayer) ? m_iOSId : m_androidId;
		}
	}
}
