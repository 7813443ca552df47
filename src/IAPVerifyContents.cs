using System;

/// <summary>
/// What the game's server is sent to verify purchases: the user, the store, whether it is a restore,
/// and per product its store id, receipt data and signature, one after another.
/// </summary>
[Serializable]
public class IAPVerifyContents
{
	public string userid;
	public string os;
	public bool restore;
	public string[] contents;
}
