/*
 * Stores ad-plugin settings in a ScriptableObject asset and exposes them through static
 * properties. Every static accessor goes through Instance, which loads the asset on first use and
 * falls back to a fresh default object if loading fails, so callers never receive null.
 */
using UnityEngine.Purchasing;

using UnityEngine;

public class SSSettings : ScriptableObject
{
    public const string VERSION_CODE = "1.0.0";
    
	//SuperSonic REQUIRED 
	const string settingAssetsName 	= "SSSettings";
	const string settingPath 		= "EvmevanPlugin/IronSourceAds/Resources";
	const string settingExtension 	= ".asset";

	static SSSettings instance;	

	[SerializeField]
	public string iOSKey 			= string.Empty;
	
	[SerializeField]
	public string androidKey    	= string.Empty;

    [SerializeField]
    public string xiaoMiKey         = string.Empty;

    [SerializeField]
    public bool isLoggingEnabled     = false;

    [SerializeField]
    public bool bannerAdsEnabled     = false;
    
    [SerializeField]
    public bool premiumUser          = false;

    private static SSSettings Instance {
		get {
			if (instance == null) {
				// Resources.Load gives null when no asset with this name is in a Resources folder,
				// and the as cast gives null for an asset of another type.
				instance = Resources.Load (settingAssetsName) as SSSettings;
				if (instance == null) instance = CreateInstance<SSSettings>();

            }
			
			return instance;
		}
	}



    public static bool isLogging
    {
        get { return Instance.isLoggingEnabled; }
    }

    public static void setPremiumUser(bool _isPremiumUser)
    {
        Instance.premiumUser = _isPremiumUser;
    }


    public static bool isPremiumUser
    {
        get { return Instance.premiumUser; }
    }

    public static bool isBanner
    {
        get { return Instance.bannerAdsEnabled; }
    }


    public static string SuperSonicKey
    {
        // Returns androidKey on every platform; iOSKey and xiaoMiKey are not read by any member
        // here.
        get { return Instance.androidKey; }
    }
	

	static void DirtyEditor () {
	}
}
