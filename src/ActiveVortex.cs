/*
 * Opens a vortex area while the player is in burst mode and holds the fish that drift into it.
 * init() must be called first: it parents the object to the player power container and subscribes
 * to mode changes, and OnDestroy removes that subscription. On a burst change startVortex enables
 * the trigger collider and scales the sprite in. Live fish that enter the trigger are put into the
 * vortex state and tracked in m_creatures. closeVortex releases every tracked fish, makes the
 * player invincible, then shrinks and hides the sprite.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class ActiveVortex : MonoBehaviour
{
    public tk2dSprite m_sprite;
    public Collider m_collider;
    /// <summary>
    /// Fish currently held by the vortex; it is emptied on both open and close.
    /// </summary>
    protected List<FishCreature> m_creatures;

    void Awake()
    {
        // Whether the collider is enabled doubles as the open/closed flag that onChangedMode
        // tests, so the vortex starts closed.
        m_collider.enabled = false;
        m_sprite.gameObject.SetActive(false);
        m_creatures = new List<FishCreature>();
    }

    protected void OnTriggerEnter(Collider collider)
    {
        FishCollider _fc = collider.GetComponent<FishCollider>();
        if (_fc != null)
        {
            // Only live FISH inside the boundary are captured. Exit checks identity alone, and
            // Remove on a fish that was never added just returns false.
            if (_fc.m_fishCreature.m_identityObj.Identity == ObjectIdentity.FISH &&
                _fc.m_fishCreature.IsFishWithinBoundary() &&
                !_fc.m_fishCreature.isCreatureDie)
            {
                _fc.m_fishCreature.setVortex(true, true);
                m_creatures.Add(_fc.m_fishCreature);
            }
        }
    }

    protected void OnTriggerExit(Collider collider)
    {
        FishCollider _fc = collider.GetComponent<FishCollider>();
        if (_fc != null)
        {
            if (_fc.m_fishCreature.m_identityObj.Identity == ObjectIdentity.FISH)
            {
                _fc.m_fishCreature.setVortex(false, false);
                m_creatures.Remove(_fc.m_fishCreature);
            }
        }
    }

    /* Interface */

    public void init()
    {
        transform.parent = PowerSystem.Instance.m_playerPowerContainer;
        // Without this subscription nothing ever opens the vortex.
        MonoSingleton<PlayerControlSystem>.Instance.m_onChangedMode += onChangedMode;
    }

    void OnDestroy()
    {
        // The handler is detached only while the singleton still reports ready.
        if (MonoSingleton<PlayerControlSystem>.isInstanceReady)
            MonoSingleton<PlayerControlSystem>.Instance.m_onChangedMode -= onChangedMode;
    }

    void onChangedMode(GlobalDefination.PlayerPlayMode mode, bool burst)
    {
        // The collider state stops repeated burst or non-burst events from restarting or
        // re-closing the vortex.
        if (burst && !m_collider.enabled)
        {
            startVortex();
        }
        else if (!burst && m_collider.enabled)
        {
            closeVortex();
        }
    }

    public void startVortex()
    {
        m_collider.enabled = true;
        m_creatures.Clear();

        // This kills a shrink tween still running from closeVortex, so its onComplete cannot hide
        // the sprite after it reopens.
        if (HOTween.IsTweening(m_sprite))
            HOTween.Kill(m_sprite);
        m_sprite.gameObject.SetActive(true);
        m_sprite.scale = Vector3.zero;
        HOTween.To(m_sprite, 0.2f, "scale", Vector3.one);

        MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_VORTEX_START);
    }

    public void closeVortex()
    {
        m_collider.enabled = false;
        for (int i = 0; i < m_creatures.Count; i++)
        {
            // Release uses a second argument of true, while a fish leaving on its own gets false.
            m_creatures[i].setVortex(false, true);
        }
        m_creatures.Clear();
        MonoSingleton<PlayerControlSystem>.Instance.setInvincible();

        HOTween.To(m_sprite, 0.2f, new TweenParms()
            .Prop("scale", Vector3.zero)
            .OnComplete(onComplete));

        MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_VORTEX_CLOSE);
    }

    void onComplete()
    {
        m_sprite.gameObject.SetActive(false);
    }

}
