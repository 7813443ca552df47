/*
 * Provides static access to options stored in a ScriptableObject asset, which is loaded once from
 * Resources and cached. If no asset is found, a fresh instance is created and cached instead, so
 * every flag reads false. Three string fields are kept in the form made by EvmevanUtils.make64.
 * WebClientId and AppId pass theirs through get64 before returning, while RKey returns its value
 * as stored.
 */
using UnityEngine;

public class GServiceSetting : ScriptableObject
{
	public const string VERSION_CODE = "1.0.7";
	
    private const string settingAssetsName = "gserviceSetting";
    private const string settingPath = "EvmevanPlugin/GameService/Resources";
    private const string settingExtension = ".asset";

	private static GServiceSetting instance;
	
	[SerializeField] protected bool isLoggingEnabled;
	[SerializeField] protected bool isUseAutoLogin;
	[SerializeField] protected bool isUseCloudSave;
	[SerializeField] protected bool isUseCloudSaveEncrypted;
	[SerializeField] protected bool isEnableAuthData;
	[SerializeField] protected bool isAutoRetrieveAchv;
	
	/// <summary>
	/// These defaults apply only when no serialized value exists, such as the fallback instance.
	/// </summary>
	[SerializeField] protected string randomKey = EvmevanUtils.make64("YOUR_RANDOM_KEY");
	[SerializeField] protected string webClientId = EvmevanUtils.make64(string.Empty);
	[SerializeField] protected string appId = EvmevanUtils.make64(string.Empty);

	private static GServiceSetting Instance
	{
		get
		{
			if(instance == null)
			{
				instance = Resources.Load(settingAssetsName) as GServiceSetting;
				// The created fallback is cached for the rest of the session, so an asset added
				// later is not picked up until the next launch.
				if(instance == null)
				{
                    instance = ScriptableObject.CreateInstance<GServiceSetting>();
				}
			}
            return instance;
		}
	}

	public static bool isLogging
	{
		get
		{
			return Instance.isLoggingEnabled;
		}
	}
	
	public static bool isCloudSave
	{
		get
		{
			return Instance.isUseCloudSave;
		}
	}
	
	public static bool isCloudSaveEncrypted
	{
		get
		{
			return Instance.isUseCloudSaveEncrypted;
		}
	}
	
	public static bool isAutoLogin
	{
		get
		{
			return Instance.isUseAutoLogin;
		}
	}

    public static bool isAutoRetrieveAchievement
    {
        get
        {
            return Instance.isAutoRetrieveAchv;
        }
    }

	public static bool isEnableAuthDataRetrieve
	{
		get
		{
			return Instance.isEnableAuthData;
		}
	}
	
	/// <summary>
	/// Unlike WebClientId and AppId, no get64 is applied here.
	/// </summary>
	public static string RKey
	{
		get
		{
			return Instance.randomKey;
		}
	}
	
	public static string WebClientId
	{
		get
		{
			return EvmevanUtils.get64(Instance.webClientId);
		}
	}
	
	public static string AppId
	{
		get
		{
			return EvmevanUtils.get64(Instance.appId);
		}
	}
}
