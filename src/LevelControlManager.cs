using UnityEngine;

/// <summary>
/// The level's depth scale: meters are turned into world units, measured down from the start height.
/// </summary>
public class LevelControlManager : MonoSingleton<LevelControlManager>
{
	/// <summary>
	/// World units for one meter of depth.
	/// </summary>
	public const float PIXEL_PER_METER = 0.1f;

	/// <summary>
	/// Height of the player's mine when a level starts.
	/// </summary>
	public static float m_startPosY = 0f;

	/// <summary>
	/// The depth of this level in meters, as the map sets it.
	/// </summary>
	public float m_maxMeter = 1000f;

	public static float GET_PIXEL_BY_METER(float _meter)
	{
		return _meter * PIXEL_PER_METER;
	}

	public float MaxLevelHeight
	{
		get { return GET_PIXEL_BY_METER(m_maxMeter); }
	}
}
