using UnityEngine;

/// <summary>
/// The purchase plugin's settings asset. The Google Play public key is kept encrypted with ISec under
/// the random key; none ships, so the store's setup reports it empty.
/// </summary>
public class IAPSetting : ScriptableObject
{
	private const string settingAssetsName = "iapSetting";

	private static IAPSetting instance;

	public bool isLoggingEnabled;
	public string randomKey = EvmevanUtils.make64("YOUR_RANDOM_KEY");
	public string gPublicKey = string.Empty;

	public static IAPSetting Instance
	{
		get
		{
			if(instance == null)
			{
				instance = Resources.Load(settingAssetsName) as IAPSetting;
				if(instance == null)
				{
					instance = ScriptableObject.CreateInstance<IAPSetting>();
				}
			}
			return instance;
		}
	}

	public static bool isLogging
	{
		get { return Instance.isLoggingEnabled; }
	}

	public static string RKey
	{
		get { return Instance.randomKey; }
	}

	public static string GPublicKey
	{
		get { return Instance.gPublicKey; }
	}
}
