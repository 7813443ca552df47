/*
 * Spreads one, two or three bullets at 0, plus and minus 10, or -20, 0 and 20 degrees; other
 * counts leave every angle at 0.
 */
using UnityEngine;

public class PenetratorSpawner : SpawnerBase
{
	protected override void generateAngle ()
	{
		m_angle = new float[m_numOfBullet];
		
		if(m_numOfBullet == 1)
		{
			m_angle[0] = 0;
		}

		else if(m_numOfBullet == 2)
		{
			m_angle[0] = -10;
			
			m_angle[1] = 10;
		}

		else if(m_numOfBullet == 3)
		{
			m_angle[0] = -20;
			
			m_angle[1] = 0;

			m_angle[2] = 20;
		}
	}
}
