/// <summary>
/// An amount of gold, gems or lives: what an item costs or gives.
/// </summary>
public struct PriceStruct
{
	public GlobalDefination.MissionRewardType type;
	public int amount;
}
