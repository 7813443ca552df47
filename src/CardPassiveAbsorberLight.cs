/*
 * Shows a sprite light as a short pulse. setLightOn fades it to opaque white over 0.3 s and holds
 * it for 1 s, then setLightOff fades its alpha to zero and deactivates the object. While m_running
 * is set, a repeated setLightOn only restarts the hold timer.
 */
using UnityEngine;
using Holoville.HOTween;

public class CardPassiveAbsorberLight : MonoBehaviour
{
    public tk2dSprite m_light;
    /// <summary>
    /// Set from the start of a pulse until setLightOff runs, so a pulse that is fading out counts
    /// as not running.
    /// </summary>
    protected bool m_running;
    public void setLightOff(bool _animation = true)
    {
        m_running = false;
        if(_animation)
        {
            if(HOTween.IsTweening(m_light))
            {
                HOTween.Kill(m_light);
            }
            // Only alpha goes to zero; onLightDim disables the object once the fade has finished.
            HOTween.To(m_light, 0.3f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)).OnComplete(onLightDim));
        }
        else
        {
            onLightDim();
        }
    }    
    private void onLightDim()
    {
        m_light.color = new Color(1f, 1f, 1f, 0f);
        gameObject.SetActive(false);
    }
    
    public void setLightOn(bool _animation = true)
    {
        if(m_running)
        {
            // Cancelling first means onLightOn schedules a new 1 s timer, so each repeated call
            // extends the pulse.
            if(IsInvoking("onLightFinishOn"))
            {
                CancelInvoke("onLightFinishOn");
            }
            onLightOn();
        }
        else
        {
            gameObject.SetActive(true);
            m_running = true;
            if(_animation)
            {
                // Killing the tween stops a running fade-out from fighting the fade-in.
                if(HOTween.IsTweening(m_light))
                {
                    HOTween.Kill(m_light);
                }
                HOTween.To(m_light, 0.3f, new TweenParms().Prop("color", Color.white).OnComplete(onLightOn));
            }
            else
            {
                onLightOn();
            }
        }
    }
    private void onLightOn()
    {
        // The check stops a second timer when the fade-in completes after a repeated call has
        // already scheduled one.
        if(!IsInvoking("onLightFinishOn"))
        {
            Invoke("onLightFinishOn", 1f);
        }
    }
    private void onLightFinishOn()
    {
        setLightOff(true);
    }
}
