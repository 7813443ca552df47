/*
 * Attaches a blade object to the power containers and makes it follow player mode and size
 * changes. Start subscribes to PlayerControlSystem events and parents the object to the mine
 * container at m_diveOffset. The first switch to FLOAT mode moves it to the torpedo container at
 * m_floatOffset. Size changes tween its scale against the player's new size.
 */
using UnityEngine;
using Holoville.HOTween;

public class CardPassiveBlade : MonoBehaviour
{
    protected bool m_floatMode;
    protected Transform m_transform;
    public Vector3 m_diveOffset;
    public Vector3 m_floatOffset;
    
    private void Start()
    {
        m_transform = transform;

        // Handlers are added here and removed in OnDestroy.
        MonoSingleton<PlayerControlSystem>.Instance.m_onChangedMode += onChangedMode;
        MonoSingleton<PlayerControlSystem>.Instance.m_onSizeChanged += onSizeChanged;
        m_floatMode = false;
        m_transform.parent = Singleton<PowerSystem>.Instance.m_minePowerContainer;
        m_transform.localPosition = m_diveOffset;
        m_transform.localScale = Vector3.one;

    }
    private void OnDestroy()
    {
        // The check skips unsubscribing when the singleton no longer exists.
        if(MonoSingleton<PlayerControlSystem>.isInstanceReady)
        {
            MonoSingleton<PlayerControlSystem>.Instance.m_onChangedMode -= onChangedMode;
            MonoSingleton<PlayerControlSystem>.Instance.m_onSizeChanged -= onSizeChanged;
        }
    }
    private void onChangedMode(GlobalDefination.PlayerPlayMode mode, bool _isBurst)
    {
        // The flag is never cleared, so the move to the torpedo container happens at most once.
        if(mode == GlobalDefination.PlayerPlayMode.FLOAT && !m_floatMode)
        {
            // A running scale tween is stopped so it does not overwrite the reset scale.
            if(HOTween.IsTweening(m_transform))
            {
                HOTween.Kill(m_transform);
            }
            m_floatMode = true;
            m_transform.parent = Singleton<PowerSystem>.Instance.m_torpedoPowerContainer;
            m_transform.localPosition = m_floatOffset;
            m_transform.localScale = Vector3.one;
        }
    }
    private void onSizeChanged(float _from, float _to, float _time)
    {
        // Inverse of the target size, but never below 1. For example, _to = 0.5 gives 2, while _to
        // = 2 gives 0.5, which is clamped to 1.
        var _scale = 1f / _to;
        if(_scale < 1f)
        {
            _scale = 1f;
        }
        // Z stays 1 and the tween starts after a 0.1 s delay, easing out over the event's
        // duration.
        HOTween.To(m_transform, _time, new TweenParms().Prop("localScale", new Vector3(_scale, _scale, 1f)).Ease(EaseType.EaseOutExpo).Delay(0.1f));
    }
}
