using UnityEngine;

/// <summary>
/// Holds the containers that the powers ride in: one under the mine while it dives, one under the
/// torpedo while it floats.
/// </summary>
public class PowerSystem : Singleton<PowerSystem>
{
	public Transform m_minePowerContainer;
	public Transform m_torpedoPowerContainer;
}
