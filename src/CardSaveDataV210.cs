using System.Collections.Generic;

/// <summary>
/// The cards as version 2.1.0 saved them, before the found list was kept.
/// </summary>
public class CardSaveDataV210
{
	public string ActiveId;
	public string ActiveTicks;
	public Dictionary<string, int> CardAmounts;
	public Dictionary<string, int> CardUsedCounts;
	public bool UnlockGift;
}
