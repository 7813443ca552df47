using System.Collections.Generic;

/// <summary>
/// The player's cards as saved: the running active card and its expiry (DateTime ticks as text),
/// the stock and use counts by card id, whether the cards' gift was given, and every id ever found.
/// </summary>
public class CardSaveData
{
	public string ActiveId;
	public string ActiveTicks;
	public Dictionary<string, int> CardAmounts;
	public Dictionary<string, int> CardUsedCounts;
	public bool UnlockGift;
	public List<string> FoundCards;
}
