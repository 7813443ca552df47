/// <summary>
/// The cards (chips) to spend to open a locked journey level, by card id; an id given twice needs two
/// copies.
/// </summary>
public class ChipsLockLevel
{
	public GlobalDefination.JourneyLevelLock Lock;
	public string[] Chips;
}
