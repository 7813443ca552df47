/*
 * Controls a saw weapon that appears at the player in a float or a dive form, parented under a
 * PowerSystem container. It keeps at least unit scale as the player's size changes. Float mode
 * lasts until TurnOffSaw, and a non-looping dive switches itself off after DIVE_SAW_TIMER seconds.
 */
using UnityEngine;
using Holoville.HOTween;

public class SawSetup : MonoBehaviour {
    private const float DIVE_SAW_TIMER = 2.0f;
    
    public Transform m_transform { get; private set; }
    public GameObject m_diveSaw;
    public GameObject m_floatSaw;
    
    protected bool m_floatModeOn;


    void Awake()
    {
        this.m_transform = this.transform;
        
        this.m_floatModeOn = false;
        // OnDestroy removes this handler, and checks isInstanceReady first.
        MonoSingleton<PlayerControlSystem>.Instance.m_onSizeChanged += this.onSizeChanged;
    }

    void OnDestroy()
    {
        if (MonoSingleton<PlayerControlSystem>.isInstanceReady)
            MonoSingleton<PlayerControlSystem>.Instance.m_onSizeChanged -= this.onSizeChanged;
    }

    private void onSizeChanged(float _from, float _to, float _time)
    {
        // Scale is the inverse of the new player size and never drops below 1. A target of 0.5
        // gives 2, and a target of 2 gives 0.5, clamped to 1.
        float scale = 1.0f / _to;
        if (scale < 1)
            scale = 1;

        HOTween.To(this.m_transform, _time, new TweenParms().Prop("localScale", new Vector3(scale, scale, 1.0f))
            .Ease(EaseType.EaseOutExpo)
            .Delay(0.1f));
    }

    public void TurnOnSaw(bool _floatMode, bool _isLoop)
    {
        // Calls are ignored while float mode is active.
        if (this.m_floatModeOn)
            return;
        
        // Cancelling a pending shutdown stops an earlier dive from switching off this one.
        if (this.IsInvoking("TurnOffSaw"))
            this.CancelInvoke("TurnOffSaw");

        if (_floatMode)
        {
            this.m_transform.parent = Singleton<PowerSystem>.Instance.m_torpedoPowerContainer;
            this.m_floatSaw.SetActive(true);
            this.m_diveSaw.SetActive(false);
            this.m_floatModeOn = true;
        }
        else
        {
            this.m_transform.parent = Singleton<PowerSystem>.Instance.m_minePowerContainer;
            this.m_diveSaw.SetActive(true);
            this.m_floatSaw.SetActive(false);
            if (!_isLoop)
                this.Invoke("TurnOffSaw", DIVE_SAW_TIMER);
        }

        // Killing a running scale tween before the reset keeps it from overwriting the scale set
        // below.
        if (HOTween.IsTweening(this.m_transform))
            HOTween.Kill(this.m_transform);

        
        this.m_transform.localEulerAngles = Vector3.zero;
        this.m_transform.position = MonoSingleton<PlayerControlSystem>.Instance.m_transform.position;
        this.m_transform.localScale = Vector3.one;
        MonoSingleton<AudioManager>.Instance.PlayLoopSound(LoopAudio.SFX_LOOP_WEAPON_SAW);
    }

    public void TurnOffSaw()
    {
        if (this.IsInvoking("TurnOffSaw"))
            this.CancelInvoke("TurnOffSaw");

        this.m_diveSaw.SetActive(false);
        this.m_floatSaw.SetActive(false);
        this.m_floatModeOn = false;
        MonoSingleton<AudioManager>.Instance.StopLoopSound(LoopAudio.SFX_LOOP_WEAPON_SAW);
    }
}
