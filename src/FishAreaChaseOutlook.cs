/*
 * Swaps the fish's sprite between its normal and attack names as the base chase logic gains or
 * loses a target, and resets it to normal on pooling init. _normal tracks the current sprite, so
 * SetSprite runs only on a change.
 */
using UnityEngine;

public class FishAreaChaseOutlook : FishAreaChase 
{
	public string m_normalSpriteName;
	public string m_attackSpriteName;
	
	public bool _normal = false;
	
	protected override void onInitFromPooling()
	{
		base.onInitFromPooling();
		
		m_fishCreature.m_mySprite.SetSprite(m_normalSpriteName);
		_normal = true;
	}

	// Update is called once per frame
	protected override void updateBehaviourFunc () 
	{
		base.updateBehaviourFunc();
		
		if (m_chaseTarget != null && _normal) {
			m_fishCreature.m_mySprite.SetSprite(m_attackSpriteName);
			_normal = false;
		}
		else if (m_chaseTarget == null && _normal == false) {
			m_fishCreature.m_mySprite.SetSprite(m_normalSpriteName);
			_normal = true;
		}
	}
}
