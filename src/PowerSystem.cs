using UnityEngine;

/// <summary>
/// Holds the containers that the powers ride in: one under the mine while it dives, one under the
/// torpedo while it floats.
/// </summary>
public class PowerSystem : Singleton<PowerSystem>
{
	public Transform m_minePowerContainer;
	public Transform m_torpedoPowerContainer;

	// The round's card powers. A streak power goes off at its number of kills in a row, an auto
	// power every so many seconds; the level runs them from the values kept here.
	public CardPassiveAbsorberLight m_absorberLight;
	public CardPassiveBlade m_engineBladePrefab;
	public int m_killStreak;
	public bool m_powerActiveDuringBurst;
	public bool m_vortex;
	public int m_lightningStreak;
	public int m_blastStreak;
	public int m_medusaStreak;
	public int m_summonStreak;
	public float m_fireTailTime;
	public float m_crabTime;
	public float m_medusaLaserTime;

	public void checkInGameKillStreak(int _kills) { m_killStreak = _kills; }
	public void setAbsorberLightOn() { m_absorberLight.setLightOn(); }
	public void setPowerActiveDuringBurst() { m_powerActiveDuringBurst = true; }
	public void setVortex() { m_vortex = true; }
	public void createLightningStreak(int _kills) { m_lightningStreak = _kills; }
	public void createBlastStreak(int _kills) { m_blastStreak = _kills; }
	public void createMedusaStreak(int _kills) { m_medusaStreak = _kills; }
	public void createSummonStreak(int _kills) { m_summonStreak = _kills; }
	public void createFireTailAuto(float _time) { m_fireTailTime = _time; }
	public void createCrabAuto(float _time) { m_crabTime = _time; }
	public void createMedusaAuto(float _time) { m_medusaLaserTime = _time; }

	/// <summary>
	/// A blade on the mine's engine, which rides in the power containers.
	/// </summary>
	public void createEngineBlade()
	{
		Instantiate(m_engineBladePrefab).gameObject.SetActive(true);
	}
}
