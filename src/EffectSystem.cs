/*
 * Spawns pooled visual effects through CFX_SpawnSystem.GetNextObject and places them at a world
 * point or under a given parent. Most effects end up under this object's transform. Start caches
 * the UI camera and this object's transform, so every method that parents to m_transform or flies
 * an icon depends on Start having run. Point effects are either pulled one unit toward negative z
 * before parenting or flattened to local z 0 after it. The two flight methods move both endpoints
 * into the UI camera's space, tween position with HOTween for a time proportional to distance, and
 * set the component's m_time before activating the object.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class EffectSystem : Singleton<EffectSystem>
{
    /// <summary>
    /// Prefabs handed to CFX_SpawnSystem.GetNextObject by the Create methods; each stays null until
    /// set from outside, for example in the Unity inspector.
    /// </summary>
    public GameObject m_playerDropWaterEffect = null;
    public GameObject m_fuelConsumeEffect = null;
    public GameObject m_preTransformTorpedo = null;
    public GameObject m_onTransformTorpedo = null;
    public GameObject m_mortarExplosionEffect = null;
    public GameObject m_fireballExplosionEffect = null;
    public GameObject m_medusaExplosionEffect = null;
    public GameObject m_coinFly = null;
    public GameObject m_gemFly = null;
    /// <summary>
    /// Indexed directly by the size argument, so size must be a valid index into the array or the
    /// lookup throws IndexOutOfRangeException.
    /// </summary>
    public GameObject[] m_fishDieCoins = null;
    public GameObject[] m_fishDies = null;
    public GameObject[] m_obstacleBreaks = null;
    public GameObject m_rescueEffect = null;
    public GameObject m_fishDieGem_1 = null;
    public GameObject m_fishDieGem_3 = null;
    public GameObject m_fishDieCard_1 = null;
    public GameObject m_fishDieCard_2 = null;
    public GameObject m_rocketExplosionEffect = null;
    public GameObject m_fishEletric = null;
    public GameObject m_changeFishEffect = null;
    public GameObject m_creatureThrowExplosionPoint = null;
    public GameObject m_creatureExplosionEffect = null;

    /// <summary>
    /// Both stay null until Start runs.
    /// </summary>
    protected Camera m_uiCamera = null;
    protected Transform m_transform = null;

    // Use this for initialization
    void Start()
    {
        // FindWithTag returns null when no object carries the tag, and GetComponent would then
        // throw here.
        m_uiCamera = GameObject.FindWithTag("tk2dUICamera").GetComponent<Camera>();
        m_transform = transform;
    }

    public void CreateFishDie(Vector3 vec,bool _withCoin,int size)
    {
        GameObject effect;
        if (_withCoin)
        {
            effect = CFX_SpawnSystem.GetNextObject(m_fishDieCoins[size]);
        }
        else
        {
            effect = CFX_SpawnSystem.GetNextObject(m_fishDies[size]);
        }

        // vec is a copy of the caller's struct, so this only moves the effect one unit toward
        // negative z. For example, a fish at z 5 gets its effect at z 4; assigning parent
        // afterwards keeps that world position.
        vec.z--;
        effect.transform.position = vec;
        effect.transform.parent = m_transform;
    }

    public void CreateObstacleBreak(Vector3 vec, int size)
    {
        GameObject effect = CFX_SpawnSystem.GetNextObject(m_obstacleBreaks[size]);
        vec.z--;
        effect.transform.position = vec;
        effect.transform.parent = m_transform;
    }

    public void CreateFishDieGem(Vector3 vec, int size)
    {
        GameObject effect;
        // Only a size of exactly 1 selects the single-gem prefab; every other value, including 0
        // or 2, selects m_fishDieGem_3.
        if (size == 1)
        {
            effect = CFX_SpawnSystem.GetNextObject(m_fishDieGem_1);
        }
        else
        {
            effect = CFX_SpawnSystem.GetNextObject(m_fishDieGem_3);
        }
        vec.z--;
        effect.transform.position = vec;
        effect.transform.parent = m_transform;
    }

    public void CreateFishDieCard(Vector3 vec, int size)
    {
        GameObject effect;
        // The same rule applies here: only 1 picks m_fishDieCard_1, and anything else picks
        // m_fishDieCard_2.
        if (size == 1)
        {
            effect = CFX_SpawnSystem.GetNextObject(m_fishDieCard_1);
        }
        else
        {
            effect = CFX_SpawnSystem.GetNextObject(m_fishDieCard_2);
        }
        vec.z--;
        effect.transform.position = vec;
        effect.transform.parent = m_transform;
    }


    public void CreateFishEletricEffect(Vector3 vec,float size)
    {
        GameObject effect = CFX_SpawnSystem.GetNextObject(m_fishEletric);
        // Particle size scales with the caller's size, so a size of 2.5 gives a start size of 2.0.
        effect.GetComponent<ParticleSystem>().startSize = 0.8f * size;
        vec.z--;
        effect.transform.position = vec;
        effect.transform.parent = m_transform;
    }

    public void CreateBabyRescueEffect(Vector3 vec)
    {
        GameObject effect = CFX_SpawnSystem.GetNextObject(m_rescueEffect);
        vec.z--;
        effect.transform.position = vec;
        effect.transform.parent = m_transform;
    }

    public void CreateObstacleChangeFish(Vector3 vec, float size)
    {
        GameObject effect = CFX_SpawnSystem.GetNextObject(m_changeFishEffect);
        // A size of 1 gives a start size of 3.0.
        effect.GetComponent<ParticleSystem>().startSize = 3.0f * size;
        vec.z--;
        effect.transform.position = vec;
        effect.transform.parent = m_transform;
    }

    public void CreatePlayerDropWaterEffect(GameObject go)
    {
        Vector3 vec = go.transform.position;
        GameObject effect = CFX_SpawnSystem.GetNextObject(m_playerDropWaterEffect);
        effect.transform.position = vec;
        effect.transform.parent = m_transform;
        // The world position is set first so that x and y survive parenting. Only the local depth
        // is then reset, putting the effect on this object's plane whatever the source object's
        // depth.
        effect.transform.SetLocalZ(0.0f);
    }

    public void CreateRocketExplosionEffect(Vector3 vec)
    {
        GameObject effect = CFX_SpawnSystem.GetNextObject(m_rocketExplosionEffect);
        effect.transform.position = vec;
        effect.transform.parent = m_transform;
        effect.transform.SetLocalZ(0.0f);
    }

    public void CreateCreatureExplosionPointEffect(Transform _parent,bool face, float size)
    {
        GameObject effect = CFX_SpawnSystem.GetNextObject(m_creatureThrowExplosionPoint);
        // The point effect follows _parent because it is attached to it at its local origin. face
        // only chooses which side of the parent it sits on, at local z -0.5 or 0.5.
        effect.GetComponent<ParticleSystem>().startSize = 0.8f * size;
        effect.transform.parent = _parent;
        effect.transform.localPosition = Vector3.zero;
        if (face)
        {
            effect.transform.SetLocalZ(-0.5f);
        }
        else
        {
            effect.transform.SetLocalZ(0.5f);
        }
    }

    public void CreateCreatureExplosionEffect(Vector3 vec)
    {
        GameObject effect = CFX_SpawnSystem.GetNextObject(m_creatureExplosionEffect);
        effect.transform.position = vec;
        effect.transform.parent = m_transform;
        effect.transform.SetLocalZ(0.0f);
    }

    public void CreateOnTransformTorpedoEffect(Vector3 vec)
    {
        GameObject effect = CFX_SpawnSystem.GetNextObject(m_onTransformTorpedo);
        effect.transform.position = vec;
        effect.transform.parent = m_transform;
        // Written out directly rather than with SetLocalZ: local x and y are kept and local z is
        // zeroed.
        effect.transform.localPosition = new Vector3(effect.transform.localPosition.x, effect.transform.localPosition.y, 0.0f);
    }

    public void CreatePreTransformTorpedoEffect(Vector3 vec)
    {
        GameObject effect = CFX_SpawnSystem.GetNextObject(m_preTransformTorpedo);
        effect.transform.position = vec;
        effect.transform.parent = m_transform;
        effect.transform.localPosition = new Vector3(effect.transform.localPosition.x, effect.transform.localPosition.y, 0.0f);
    }

    public void CreateMortarExplosionEffect(Vector3 vec, float radius)
    {
        GameObject effect = CFX_SpawnSystem.GetNextObject(m_mortarExplosionEffect);
        // A radius of 1.5 gives a start size of 4.5.
        effect.GetComponent<ParticleSystem>().startSize = radius * 3.0f;
        effect.transform.position = vec;
        effect.transform.parent = m_transform;
        effect.transform.SetLocalZ(0.0f);
    }

    public void CreateMedusaExplosionEffect(Vector3 vec)
    {
        GameObject effect = CFX_SpawnSystem.GetNextObject(m_medusaExplosionEffect);
        effect.transform.position = vec;
        effect.transform.parent = m_transform;
        effect.transform.SetLocalZ(0.0f);
    }

    public void CreateFireballExplosionEffect(Vector3 vec)
    {
        GameObject effect = CFX_SpawnSystem.GetNextObject(m_fireballExplosionEffect);
        effect.transform.position = vec;
        effect.transform.parent = m_transform;
        effect.transform.SetLocalZ(0.0f);
    }

    /// <summary>
    /// Flies a coin or gem icon from _from to _to at a fixed UI depth and returns the seconds until
    /// the effect deactivates. Only COIN and GEM pick an object; any other reward type flies
    /// nothing and returns 0.
    /// </summary>
    public float CreateRewardEffect(Vector3 _from, Vector3 _to, GlobalDefination.MissionRewardType t)
    {
        GameObject go = null;
        switch (t)
        {
            case GlobalDefination.MissionRewardType.COIN:
                // The object is activated only at the end with SetActive(true), after its
                // position, tween and duration are set.
                go = CFX_SpawnSystem.GetNextObject(m_coinFly, false);
                MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.UI_COIN_FLY);
                break;
            case GlobalDefination.MissionRewardType.GEM:
                go = CFX_SpawnSystem.GetNextObject(m_gemFly, false);
                MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.UI_GEM_FLY);
                break;
        }
        if (go == null)
            return 0f;
        // Both endpoints go to screen space and back through the same UI camera before being given
        // a fixed depth.
        _from = m_uiCamera.WorldToScreenPoint(_from);
        _to = m_uiCamera.WorldToScreenPoint(_to);
        _from = m_uiCamera.ScreenToWorldPoint(_from);
        _to = m_uiCamera.ScreenToWorldPoint(_to);
        // Both endpoints share z -48, so the flight stays in one plane and the distance depends
        // only on x and y.
        _from.z = _to.z = -48.0f;
        go.transform.position = _from;
        // Duration is 0.05 seconds per unit of distance; a 40-unit flight takes 2 seconds.
        float time = Mathf.Abs(Vector3.Distance(_from, _to)) * 0.05f;

        // HOTween animates the transform's property named "position" toward _to over that many
        // seconds.
        HOTween.To(go.transform, time, "position", _to);
        // The returned value and the deactivation time include 0.2 seconds past the end of the
        // tween, so a 2-second flight returns 2.2.
        time += 0.2f;
        go.GetComponent<ParticleAnimatorAutoDeactivateDuration>().m_time = time;
        go.SetActive(true);
        return time;
    }

    public void CreateFuelConsumeEffect(Vector3 _from, Vector3 _to)
    {
        // The start point is read through the main game camera but turned back into world space
        // through the UI camera. The fuel icon therefore starts at the UI position over which the
        // world object appears on screen.
        _from = Camera.main.WorldToScreenPoint(_from);
        _to = m_uiCamera.WorldToScreenPoint(_to);
        _from = m_uiCamera.ScreenToWorldPoint(_from);
        _to = m_uiCamera.ScreenToWorldPoint(_to);
        _from.z = _to.z = -48.0f;
        GameObject effect = CFX_SpawnSystem.GetNextObject(m_fuelConsumeEffect, false);
        effect.transform.position = _from;
        float time = Mathf.Abs(Vector3.Distance(_from, _to)) * 0.05f;
        HOTween.To(effect.transform, time, "position", _to);
        // This uses the same 0.2-second margin as the reward flight, but the total is not returned
        // to the caller.
        effect.GetComponent<ParticleAnimatorAutoDeactivateDuration>().m_time = time + 0.2f;
        effect.SetActive(true);
    }
}
