using System;

/// <summary>
/// The player's kills of one fish, kept in the saved data: a fish with a record has been found.
/// </summary>
[Serializable]
public class FishCollection
{
	public GlobalDefination.GameMap m_map;
	public string m_name;
	public int m_killCount;
}
