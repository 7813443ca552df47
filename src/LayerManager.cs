/*
 * Singleton that exposes collision layer masks set in the Inspector, and layer indices looked up
 * by name. Each index property looks up its layer once and caches the result in a field that
 * starts at -1, so later reads skip the name lookup.
 */
using UnityEngine;

public class LayerManager : Singleton< LayerManager >
{
    public static string tk2dUICameraTag = "tk2dUICamera";

	public LayerMask m_creature;
	public LayerMask Creature
	{
		// Rebuilds the mask from its raw bit value; the other four mask properties work the same
		// way.
		get{ return (LayerMask)m_creature.value; }
	}

	public LayerMask m_player;
	public LayerMask Player
	{
		get{ return (LayerMask)m_player.value; }
	}

	public LayerMask m_obstacleCreature;
	public LayerMask ObstacleCreature
	{
		get{ return (LayerMask)m_obstacleCreature.value; }
	}

	public LayerMask m_itemCreature;
	public LayerMask ItemCreature
	{
		get{ return (LayerMask)m_itemCreature.value; }
	}

	public LayerMask m_wallCreature;
	public LayerMask WallCreature
	{
		get{ return (LayerMask)m_wallCreature.value; }
	}

	private int m_creatureLayer = -1;
	public int CreatureLayer
	{
		get 
		{
			// NameToLayer returns -1 for an undefined name, so in that case the lookup repeats on
			// every read.
			if( m_creatureLayer == -1 )
				m_creatureLayer = LayerMask.NameToLayer("Creature");
			return m_creatureLayer; 
		}
	}

	private int m_obstacleLayer = -1;
	public int ObstacleLayer
	{
		get 
		{
			if( m_obstacleLayer == -1 )
				m_obstacleLayer = LayerMask.NameToLayer("Obstacle");
			return m_obstacleLayer; 
		}
	}

	private int m_playerLayer = -1;
	public int PlayerLayer
	{
		get 
		{
			if( m_playerLayer == -1 )
				m_playerLayer = LayerMask.NameToLayer("Player");
			return m_playerLayer; 
		}
	}

	private int m_itemLayer = -1;
	public int ItemLayer
	{
		get 
		{
			if( m_itemLayer == -1 )
				m_itemLayer = LayerMask.NameToLayer("Item");
			return m_itemLayer; 
		}
	}
	
	private int m_wallLayer = -1;
	public int WallLayer
	{
		get 
		{
			if( m_wallLayer == -1 )
				m_wallLayer = LayerMask.NameToLayer("Wall");
			return m_wallLayer; 
		}
	}

	public int DefaultLayer
	{
		get 
		{
			return 0;
		}
	}

}
