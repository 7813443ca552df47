/*
 * Runs a collectible item that, once consumed, plays a consume clip chosen by map, shows at twice
 * its size at z -1, and returns itself to the pool only after that clip finishes. init tags it as
 * an item and puts it and its collider on the item layer. Dead starts the sequence and hooks the
 * animator's completion event, and onAniCompleted finishes it.
 */
using UnityEngine;

public class ItemCreature : FishCreature
{
    public GlobalDefination.GameMap m_mapId;
    public tk2dSpriteAnimator m_animator;
    protected override void init()
    {
        m_identityObj.Identity = ObjectIdentity.ITEM;

        int itemLayer = Singleton<LayerManager>.Instance.ItemLayer;
        this.gameObject.layer = itemLayer;
        m_mainCollider.gameObject.layer = itemLayer;


    }

    public override bool Dead(bool _killStreak = true)
    {
	
        // If OnDead turns the death down, nothing below runs and the item stays live.
        if (!OnDead(m_mainCollider))
	    {
		    return false;
		}

        // Only these four maps have a consume clip; any other map value starts no clip here.
        switch (m_mapId)
        {
            case GlobalDefination.GameMap.CORALBAY:
                m_animator.Play("CoralBayItemConsume");
                break;
            case GlobalDefination.GameMap.BLUEHOLE:
                m_animator.Play("BlueHoleItemConsume");
                break;
            case GlobalDefination.GameMap.FROZEN:
                m_animator.Play("FrozenItemConsume");
                break;
            case GlobalDefination.GameMap.HAZARD:
                m_animator.Play("HazardItemConsume");
                break;
        }

        if (m_dieSFX != GlobalDefination.SFX_GROUP.NONE)
            MonoSingleton<AudioManager>.Instance.PlaySoundEffect(m_dieSFX);


        // Assigning rather than adding replaces any earlier completion handler, so onAniCompleted
        // is the only one.
        m_animator.AnimationCompleted = onAniCompleted;
        
        // The z of -1 and the scale of 2 last only while the consume clip plays; onAniCompleted
        // sets the scale back to one.
        this.transform.SetLocalZ(-1);
        m_animator.Sprite.scale = Vector3.one * 2;



        return true;
	}




    void onAniCompleted(tk2dSpriteAnimator _animator, tk2dSpriteAnimationClip _clip)
    {

        switch (m_mapId)
        {
            case GlobalDefination.GameMap.CORALBAY:
                m_animator.Play("CoralBayItemAnimation");
                break;
            case GlobalDefination.GameMap.BLUEHOLE:
                m_animator.Play("BlueHoleItemAnimation");
                break;
            case GlobalDefination.GameMap.FROZEN:
                m_animator.Play("FrozenItemAnimation");
                break;
            case GlobalDefination.GameMap.HAZARD:
                m_animator.Play("HazardItemAnimation");
                break;
        }


        m_animator.Sprite.scale = Vector3.one;




        // The object is released only after the idle clip and scale one are restored, so it goes
        // back to the pool in its normal look.
        MonoSingleton<LevelControlManager>.Instance.Pooling.ReleaseElement(this.gameObject);
        MonoSingleton<FishManageManager>.Instance.removeCreature(this);
    }


    public override void onUpdateFunction()
    {
        if (m_onBehaviorUpdate != null)
            m_onBehaviorUpdate();
    }


}
