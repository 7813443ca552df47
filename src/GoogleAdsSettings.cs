/*
 * Loads the ad configuration (logging flag, named banners and interstitials, one video entry and a
 * version string) from a Resources asset on first use and caches it in a static field. Static
 * getters route through that cached instance to protected lookups by name. If no asset is found, a
 * new instance with default field values is used instead.
 */
using UnityEngine;
using System.Collections.Generic;


public class GoogleAdsSettings: ScriptableObject 
{
	private const string settingAssetsName = "GoogleAdsSettings";
	private const string settingPath = "EvmevanPlugin/GoogleAds/Resources";
	private const string settingExtension = ".asset";
	
	private static GoogleAdsSettings instance = null;
	
	[SerializeField]
	public bool isLoggingEnabled = false;

	[SerializeField]
	public List<BannerData> Banners;

	[SerializeField]
	public List<InterstitialData> Interstitials;

	[SerializeField]
	public VideoAdData Videos;

	[SerializeField]
	public string version = "1.0";
	
	static GoogleAdsSettings Instance
	{
		get
		{
			if(instance == null)
			{
				// The as cast yields null when the loaded asset is not this type, which then falls
				// through to the fallback below.
				instance = Resources.Load(settingAssetsName) as GoogleAdsSettings;
				if(instance == null)
				{
					instance = ScriptableObject.CreateInstance<GoogleAdsSettings>();
				}
			}
			
			return instance;
		}
	}

	protected BannerData getBannerData(string _name)
	{
		// Names match exactly and case-sensitively, and the first match wins, so a later entry
		// with a duplicate name is never returned.
		int index = Instance.Banners.FindIndex( delegate(BannerData ni){return ni.m_name == _name;});
		if(index != -1)
		{
			return Instance.Banners[index];
		}

		return null;
	}

	protected string getInterstitialId(string _name)
	{
		int index = Instance.Interstitials.FindIndex( delegate(InterstitialData ni){return ni.m_name == _name;});
		if(index != -1)
		{
			// Gives the iOS id on iPhone and the Android id on every other platform.
			return Instance.Interstitials[index].AdId;
		}
		
		return null;
	}

	protected string getVideoAdId()
	{
		return Instance.Videos.AdId;
	}

	public static List<BannerData> getBannersData()
	{
		return Instance.Banners;
	}

	public static List<InterstitialData> getInterstitialsData()
	{
		return Instance.Interstitials;
	}

	public static BannerData getBannerDataByName(string _name)
	{
		return Instance.getBannerData(_name);
	}

	public static string getInterstitialIdByName(string _name)
	{
		return Instance.getInterstitialId(_name);
	}

	public static string getVideoId()
	{
		return Instance.getVideoAdId();
	}

	public static void enableLogging(bool enabled)
	{
		// Only the cached in-memory instance changes, and isLogging reads that same instance, so
		// later log checks see the new value.
		Instance.isLoggingEnabled = enabled;
	}

	public static bool isLogging
	{
		get
		{
			return Instance.isLoggingEnabled;
		}
	}

	public static string VersionNumber {
		get {
			return Instance.version;
		}
	}

	static void DirtyEditor()
	{
		
	}
}
