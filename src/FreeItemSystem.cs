using UnityEngine;

/// <summary>
/// The free items that the game hands out; kept across scene loads. A video is asked for at once, as
/// the flying robot's reward is paid by watching one.
/// </summary>
public class FreeItemSystem : MonoSingleton<FreeItemSystem>
{
	protected override void init()
	{
		DontDestroyOnLoad(gameObject);
		GoogleAdsAgent.Instance.initVideoAds();
	}

	/// <summary>
	/// The flying robot's reward: one entry drawn from all of the gem, gold and chips reward lists, so a
	/// longer list comes up more often. Answers the kind (-1 gem, 0 gold, 1 chips) and gives the amount.
	/// </summary>
	public int randomFlyingRobotReward(out int _amount)
	{
		int[] gems = GlobalDefination.ROBOT_GEM_REWARDS;
		int[] golds = GlobalDefination.ROBOT_GOLD_REWARDS;
		int[] chips = GlobalDefination.ROBOT_CHIPS_REWARDS;
		int pick = Random.Range(0, gems.Length + golds.Length + chips.Length);
		if(pick < gems.Length)
		{
			_amount = gems[pick];
			return -1;
		}
		pick -= gems.Length;
		if(pick < golds.Length)
		{
			_amount = golds[pick];
			return 0;
		}
		_amount = chips[pick - golds.Length];
		return 1;
	}
}
