/*
 * Runs a journey item that disappears at once when a fishing hook touches it. It plays its death
 * sound and effect, returns to the pool, is taken off the fish manager and counts as collected in
 * journey games.
 */
using UnityEngine;

public class JourneyItemCreature : FishCreature
{
    protected override void init()
    {
        m_identityObj.Identity = ObjectIdentity.ITEM;

        int itemLayer = Singleton<LayerManager>.Instance.ItemLayer;
        this.gameObject.layer = itemLayer;
        m_mainCollider.gameObject.layer = itemLayer;



        
    }


    public override bool Dead(bool _killStreak = true)
    {
        // If the death is turned down, the item is left untouched and uncounted.
        if (!OnDead(m_mainCollider))
	    {
		    return false;
		}

        
        if (m_dieSFX != GlobalDefination.SFX_GROUP.NONE)
            MonoSingleton<AudioManager>.Instance.PlaySoundEffect(m_dieSFX);

		Singleton<EffectSystem>.Instance.CreateFishDie(m_myTransform.position, true, m_size);
        
        MonoSingleton<LevelControlManager>.Instance.Pooling.ReleaseElement(this.gameObject);
        MonoSingleton<FishManageManager>.Instance.removeCreature(this);


        if (GameDataManager.DataCurrentGame.m_isJourney)
        {
            JourneyManager.Instance.addItemCollect(m_myKeyId);
        }

        return true;
	}

    public override void onUpdateFunction()
    {
        if (m_onBehaviorUpdate != null)
            m_onBehaviorUpdate();
    }

    protected override void OnTriggerEnter(Collider collider)
    {
        
        GameObjectIdentity otherIdentity = collider.GetComponent<GameObjectIdentity>();

        // The bool check also covers colliders with no identity component; the return value of
        // Dead is not used.
        if (otherIdentity && otherIdentity.Identity == ObjectIdentity.FISHING_HOOK)
        {
            Dead();
        }
    }
}
