using System;

/// <summary>
/// A best score kept for a journey level: the score, the weapon played with, the day it was made and
/// the cards used (card ids, "-1" for an empty slot).
/// </summary>
[Serializable]
public class BestScoreStruct
{
	public long score;
	public GlobalDefination.PowerType weapon;
	public string date;
	public string[] cards;
}
