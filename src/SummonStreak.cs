/*
 * Keeps a fixed pool of SummonCreature objects. Each trigger activates the first inactive one
 * under the FishManageManager transform and plays a launch sound. When every slot is busy the
 * trigger does nothing. When the mode changes to FINISH, all active creatures are deactivated.
 */
using UnityEngine;

public class SummonStreak : CardPowerStreakBase
{
    public GameObject m_prefab;
    public SummonCreature[] m_creatures;

    protected override void onInit()
    {
        base.onInit();
    }

    protected override void onChangedMode(GlobalDefination.PlayerPlayMode mode, bool _isBurst)
    {
        base.onChangedMode(mode, _isBurst);
        if (mode == GlobalDefination.PlayerPlayMode.FINISH)
        {
            for (int i = 0; i < m_creatures.Length; i++)
            {
                if (m_creatures[i].gameObject.activeSelf)
                {
                    m_creatures[i].deactivateObject();
                }
            }
        }
    }

    protected override void TriggerThePower()
    {
        for (int i = 0; i < m_creatures.Length; i++)
        {
            // Only one creature is launched per trigger, and the break stops the loop after it.
            if (!m_creatures[i].gameObject.activeSelf)
            {
                MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.SFX_LAUNCH_CRAB);
                m_creatures[i].startSummon(MonoSingleton<FishManageManager>.Instance.m_transform, m_floatMode);
                break;
            }
        }
    }
}
