/*
 * Fires a ring of hazard bullets from one point and counts them until each reports back through
 * returnCount.
 */
using UnityEngine;

public class HazardBulletSpawn : PowerItemBase
{
	public GameObject[] m_hazardBullet;

	protected int m_aliveCounter;
	
	public override void Init ()
	{
		base.Init ();

		m_transform = transform;
		
		m_aliveCounter = 0;
	}

	public void startHazardBullet(Vector3 _pos)
	{
		// A new volley starts only after every bullet of the last one has returned.
		if(m_aliveCounter > 0)
		{
			return;
		}

		m_transform.position = _pos;

		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_FIREBALL_SHOOT);

		for(int i = 0; i < m_hazardBullet.Length; i++)
		{
			m_hazardBullet[i].SetActive(true);

			m_hazardBullet[i].transform.localPosition = new Vector3(0f, 0f, 0f);

			// Example: bullet i = 3 is rotated to 90 degrees.
			m_hazardBullet[i].transform.localEulerAngles = new Vector3(0f, 0f, 30 * i);
		}

		m_aliveCounter = m_hazardBullet.Length;
	}

	public void returnCount()
	{
		m_aliveCounter --;
	}
}
