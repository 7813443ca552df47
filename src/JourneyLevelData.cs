/// <summary>
/// One journey level's goal, as GameData/Journey/level lists them in level order: the score needed
/// to pass and a goal of pass_type, pass_amount times (pass_var names the fish, jellyfish or item).
/// </summary>
public class JourneyLevelData
{
	public long min_score;
	public GlobalDefination.JourneyPassType pass_type;
	public int pass_amount;
	public string pass_var;
}
