/*
 * Holds a power type and power level pair, settable through the constructor or the properties.
 */
using UnityEngine;
using static GlobalDefination;

public class MineData
{
	private GlobalDefination.PowerType m_powerType;
	private GlobalDefination.PowerLevel m_powerLevel;

	/// <summary>
	/// Leaves both fields at their enum zero values.
	/// </summary>
	public MineData()
	{
		
	}

	public MineData(GlobalDefination.PowerType type, GlobalDefination.PowerLevel level)
	{
		m_powerType = type;
		m_powerLevel = level;
	}

	public GlobalDefination.PowerType Type
	{
		get{return m_powerType;}
		set{m_powerType = value;}
	}

	public GlobalDefination.PowerLevel Level
	{
		get{return m_powerLevel;}
		set{m_powerLevel = value;}
	}

}
