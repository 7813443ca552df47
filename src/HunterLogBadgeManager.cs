/// <summary>
/// Shows the fish collection reward count on the badge and hides it at zero; the animation restarts
/// only when a hidden badge becomes active in the hierarchy.
/// </summary>
public class HunterLogBadgeManager : BadgeManager
{
	public override void updateStatus( )
	{
		int nNewFishRewardItem = FishManager.Instance.TotalCollectionRewardCount;
		if( nNewFishRewardItem > 0 )
		{
			Util.Settk2dTextMesh( m_badgeText, nNewFishRewardItem.ToString() );

			if( !m_badgeObj.activeSelf )
			{
				m_badgeObj.SetActive(true);

				if( m_badgeObj.activeInHierarchy )
				{
					StopAllCoroutines();
					StartCoroutine( PlayBadgeAnimation() );
				}
			}
		}
		else
		{
			m_badgeObj.SetActive(false);
		}
	}
}
