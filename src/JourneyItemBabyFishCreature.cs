/*
 * Runs a journey baby-fish item that, when freed, swaps its sprite and rises with a sideways sway
 * until it is 50 world units higher, then returns itself to the pool. OnInit fixes the speed, sway
 * rate and amplitude from their ranges. Dead starts the rise and records the collect.
 * onUpdateFunction runs either the rise or the normal behaviour delegate.
 */
using UnityEngine;

public class JourneyItemBabyFishCreature : JourneyItemCreature
{
    public RangeFloatClass m_floatSpeedY;
    public RangeFloatClass m_shakeRate;
    public RangeFloatClass m_shakeAmplitude;
    public string m_transformSpriteName;

    protected float m_floatSpeedYValue;
    protected float m_shakeRateValue;
    protected float m_shakeAmplitudeValue;

    protected bool m_animating;
    protected float m_targetYPos;

    protected Vector3 m_positionUsed;

    public override void OnInit()
    {
        base.OnInit();

        m_animating = false;

        m_mySprite.SetSprite(m_myKeyId);

        // Only the vertical speed is divided by CAMERA_ASPECT_SCALE_UNIT; sway rate and amplitude
        // are used as read.
        m_floatSpeedYValue = m_floatSpeedY.getValue / LevelControlManager.CAMERA_ASPECT_SCALE_UNIT;
        m_shakeRateValue = m_shakeRate.getValue;
        m_shakeAmplitudeValue = m_shakeAmplitude.getValue;

        
    }


    public override bool Dead(bool _killStreak = true)
    {
        if(!OnDead(m_mainCollider))
        {
            return false;
        }

        if (m_dieSFX != GlobalDefination.SFX_GROUP.NONE)
            MonoSingleton<AudioManager>.Instance.PlaySoundEffect(m_dieSFX);

        if (MonoSingleton<PlayerControlSystem>.Instance.CurrentPlayMode == GlobalDefination.PlayerPlayMode.FLOAT)
        {
            // In FLOAT mode the rise is twice as fast, and the doubled value stays until OnInit
            // reads the range again.
            m_floatSpeedYValue *= 2;
        }

        m_mySprite.SetSprite(m_transformSpriteName);
        m_animating = true;
        // The target is in world space while the update moves localPosition; for example, a world
        // y of 100 gives a target of 150.
        m_targetYPos = m_myTransform.position.y + 50;

        Singleton<EffectSystem>.Instance.CreateBabyRescueEffect(m_myTransform.position);
        
        if (GameDataManager.DataCurrentGame.m_isJourney)
        {
            JourneyManager.Instance.addItemCollect(m_myKeyId);
        }

        return true;
    }

    public override void onUpdateFunction()
    {
        if (m_animating)
        {
            m_positionUsed = m_myTransform.localPosition;
			// Each frame's sway is dt*sin(time*rate)*amplitude, so over time x swings back and
			// forth around its start instead of drifting off.
			m_positionUsed.x += Time.smoothDeltaTime * Mathf.Sin(Time.time * m_shakeRateValue) * m_shakeAmplitudeValue;
			m_positionUsed.y += m_floatSpeedYValue * Time.smoothDeltaTime;
			
			m_myTransform.localPosition = m_positionUsed;

            if(m_myTransform.position.y > m_targetYPos)
            {
                MonoSingleton<LevelControlManager>.Instance.Pooling.ReleaseElement(this.gameObject);
                MonoSingleton<FishManageManager>.Instance.removeCreature(this);
				// Clearing the flag stops further movement and any second release on later frames.
				m_animating = false;
            }
            
        }
        else
        {
            if (m_onBehaviorUpdate != null)
                m_onBehaviorUpdate();
        }


        
    }
}
