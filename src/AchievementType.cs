/// <summary>
/// The achievements of play that the end of a round reports: the score multiplier reached in a
/// round, the fish killed in a round, and the fish killed in all.
/// </summary>
public enum AchievementType
{
	MUL_COUNT,
	OBMEVEL_COUNT,
	OBMEVEL_COUNT_TOTAL
}
