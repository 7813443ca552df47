/// <summary>
/// Shows the new card count on the badge and hides it at zero; the animation restarts only when a
/// hidden badge becomes active in the hierarchy.
/// </summary>
public class PowerCardBadgeManager : BadgeManager
{
	
	public override void updateStatus( )
	{
		int nNewCardCount = CardSystem.Instance.checkNewCardCount( );
		if( nNewCardCount > 0 )
		{
			Util.Settk2dTextMesh( m_badgeText, nNewCardCount.ToString() );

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
