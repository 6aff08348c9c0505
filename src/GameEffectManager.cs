/*
 * Spawns particle effects from the prefab fields through PoolManager, places them under a parent
 * or in world space, starts them looping or as one burst, and returns them to the pool.
 * GetOneEffect maps each EffectType to its prefab. Each Play method places the copy, calls
 * PlayEffect and starts DestroyEffectDelay on this manager, so the copy is stopped and pooled
 * after destroyTime seconds. PlayWorldEffectManual starts no timer and leaves DestroyEffect to the
 * caller. When Utils.IsLowProfilerHeavy() is true, no effect plays.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;


public class GameEffectManager : TUSingleton<GameEffectManager>
{
    public GameObject basketball_goal_pre;
    public GameObject basketball_lastball_pre;
    public GameObject balloon_blash_pre;
    public GameObject duck_blash_N_pre;
    public GameObject duck_blash_B_pre;
    public GameObject fall_into_water_pre;
    public GameObject wave_pre;
    public GameObject leaf_pre;
    public GameObject broke_boat_pre;
    public GameObject swim_pre;
    public GameObject into_box_pre;
    public GameObject into_box_black_pre;
    public GameObject click_waterface_pre;
    public GameObject coinPusher_special_pre;
    public GameObject coinPusher_score_pre;
    public GameObject rollerBall_normal_pre;
    public GameObject rollerBall_special_pre;
    public GameObject rollerBall_full_pre;
    public GameObject glassBroken_pre;
    public GameObject flashHeavy_pre;
    public GameObject flashLight_pre;
    public GameObject wrong_pre;
    public GameObject gunSmoke_pre;
    public GameObject frogLeap_star_pre;

    public Dictionary<string, GameObject> catched = new Dictionary<string, GameObject>();

    public override void Awake()
    {
        base.Awake();
    }


    #region 创建和删除

    /// <summary>
    ///  生成一个源始
    /// </summary>
    GameObject GetOneEffect(EffectType type)
    {
        // Returns a pooled copy of the prefab for type, or null for a type with no case here.
        // Callers treat null as nothing to play.
        switch (type)
        {
            case EffectType.basketball_goal:
                return PoolManager.singleton.CreateEx(basketball_goal_pre);
            case EffectType.basketball_lastball:
                return PoolManager.singleton.CreateEx(basketball_lastball_pre);
            case EffectType.balloon_blash:
                return PoolManager.singleton.CreateEx(balloon_blash_pre);
            case EffectType.duck_blash_N:
                return PoolManager.singleton.CreateEx(duck_blash_N_pre);
            case EffectType.duck_blash_B:
                return PoolManager.singleton.CreateEx(duck_blash_B_pre);
            case EffectType.wave:
                return PoolManager.singleton.CreateEx(wave_pre);
            case EffectType.fall_into_water:
                return PoolManager.singleton.CreateEx(fall_into_water_pre);
            case EffectType.leaf:
                return PoolManager.singleton.CreateEx(leaf_pre);
            case EffectType.swim:
                return PoolManager.singleton.CreateEx(swim_pre);
            case EffectType.into_box:
                return PoolManager.singleton.CreateEx(into_box_pre);
            case EffectType.into_box_black:
                return PoolManager.singleton.CreateEx(into_box_black_pre);
            case EffectType.broke_boat:
                return PoolManager.singleton.CreateEx(broke_boat_pre);
            case EffectType.click_waterface:
                return PoolManager.singleton.CreateEx(click_waterface_pre);
            case EffectType.coinPusher_special:
                return PoolManager.singleton.CreateEx(coinPusher_special_pre);
            case EffectType.coinPusher_score:
                return PoolManager.singleton.CreateEx(coinPusher_score_pre);
            case EffectType.rollerBall_normal:
                return PoolManager.singleton.CreateEx(rollerBall_normal_pre);
            case EffectType.rollerBall_special:
                return PoolManager.singleton.CreateEx(rollerBall_special_pre);
            case EffectType.rollerBall_full:
                return PoolManager.singleton.CreateEx(rollerBall_full_pre);
            case EffectType.glass_broken:
                return PoolManager.singleton.CreateEx(glassBroken_pre);
            case EffectType.flash_heavy:
                return PoolManager.singleton.CreateEx(flashHeavy_pre);
            case EffectType.flash_light:
                return PoolManager.singleton.CreateEx(flashLight_pre);
            case EffectType.wrong:
                return PoolManager.singleton.CreateEx(wrong_pre);
            case EffectType.gun_smoke:
                return PoolManager.singleton.CreateEx(gunSmoke_pre);
            case EffectType.frogLeap_star:
                return PoolManager.singleton.CreateEx(frogLeap_star_pre);
            default:
                return null;
        }
    }

    /// <summary>
    /// 在本地生成特效
    /// </summary>
    public void PlayLocalEffect(EffectType type, Transform p, Vector3 localPos, bool isLoop = false, float destroyTime = 5.0f)
    {
        if (Utils.IsLowProfilerHeavy())
            return;

        GameObject go = GetOneEffect(type);
        if (!go) return;

        // localPos is relative to p, but rotation is set in world space, so the effect ignores p's
        // rotation at spawn. Scale is reset to 1 relative to p, and the copy then moves with p.
        go.transform.parent = p;
        go.transform.localPosition = localPos;
        go.transform.rotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;

        PlayEffect(go, isLoop);
        StartCoroutine(DestroyEffectDelay(go, destroyTime));
    }

    /// <summary>
    /// 在本地生成特效
    /// </summary>
    public void PlayLocalRotationEffect(EffectType type, Transform p, Vector3 localPos, Vector3 qua, bool isLoop = false, float destroyTime = 5.0f)
    {
        if (Utils.IsLowProfilerHeavy())
            return;

        GameObject go = GetOneEffect(type);
        if (!go) return;

        go.transform.parent = p;
        go.transform.localPosition = localPos;
        // qua is read as Euler angles in degrees for the world rotation; (0, 90, 0) turns the
        // effect a quarter turn about world up whatever p's rotation.
        go.transform.rotation = Quaternion.Euler(qua);
        go.transform.localScale = Vector3.one;

        PlayEffect(go, isLoop);
        StartCoroutine(DestroyEffectDelay(go, destroyTime));
    }


    /// <summary>
    /// 世界特效
    /// </summary>
    public void PlayWorldEffect(EffectType type, Vector3 pos, bool isLoop = false, Transform p = null, float destroyTime = 5.0f)
    {
        if (Utils.IsLowProfilerHeavy())
            return;

        GameObject go = GetOneEffect(type);
        if (!go) return;

        // pos is a world position even when p is given, because SetEffect sets the parent before
        // the position. The effect then follows p.
        SetEffect(go, p, pos);

        PlayEffect(go, isLoop);
        StartCoroutine(DestroyEffectDelay(go, destroyTime));
    }

    public void PlayWorldRotaionEffect(EffectType type, Vector3 pos, Vector3 qua, bool isLoop = false, float destroyTime = 5.0f)
    {
        if (Utils.IsLowProfilerHeavy())
            return;

        GameObject go = GetOneEffect(type);
        if (!go) return;


        // Detaching from any parent keeps the copy fixed at pos in world space.
        go.transform.parent = null;
        go.transform.position = pos;
        go.transform.rotation = Quaternion.Euler(qua);
        go.transform.localScale = Vector3.one;

        PlayEffect(go, isLoop);
        StartCoroutine(DestroyEffectDelay(go, destroyTime));
    }

    /// <summary>
    /// 不自动摧毁的世界特效
    /// </summary>
    public GameObject PlayWorldEffectManual(EffectType type, Vector3 pos, bool isLoop = false, Transform p = null)
    {
        // The copy is taken before the low-profile check. On low-profile devices the caller still
        // gets a pooled object that is neither placed nor played, and it still has to go through
        // DestroyEffect. Returns null for an unmapped type.
        GameObject go = GetOneEffect(type);

        if (Utils.IsLowProfilerHeavy())
            return go;

        if (go != null)
        {
            SetEffect(go, p, pos);
            PlayEffect(go, isLoop);
        }

        return go;
    }

    public void DestroyEffect(GameObject go)
    {
        // Emission is stopped and particles are cleared before pooling, so a reused copy starts
        // empty. Inactive objects are not handed to the pool.
        StopEffect(go);
        if (go && go.active)
            PoolManager.singleton.DestroyEx(go);
    }

    #endregion

    private void PlayEffect(GameObject effect, bool isLoop)
    {
        // Looping turns on continuous emission for legacy emitters, while one-shot calls Emit()
        // once for a single burst. Each ParticleSystem gets its loop flag set before Play.
        ParticleEmitter[] pe = effect.GetComponentsInChildren<ParticleEmitter>();
        ParticleSystem[] ps = effect.GetComponentsInChildren<ParticleSystem>();

        if (isLoop)
        {
            for (int i = 0; i < pe.Length; ++i)
            {
                pe[i].emit = true;
            }

            for (int i = 0; i < ps.Length; ++i)
            {
                // Loop persists on a pooled system, so a non-loop play sets it back.
                ps[i].loop = true;
                ps[i].Play();
            }
        }
        else
        {
            for (int i = 0; i < pe.Length; ++i)
            {
                pe[i].Emit();
            }

            for (int i = 0; i < ps.Length; ++i)
            {
                ps[i].loop = false;
                ps[i].Play();
            }
        }
    }

    private void StopEffect(GameObject effect)
    {
        // Turns off continuous emission on legacy emitters, leaving their particles already out,
        // and removes the live particles of each ParticleSystem.
        ParticleEmitter[] pe = effect.GetComponentsInChildren<ParticleEmitter>();
        ParticleSystem[] ps = effect.GetComponentsInChildren<ParticleSystem>();

        for (int i = 0; i < pe.Length; ++i)
        {
            pe[i].emit = false;
        }

        for (int i = 0; i < ps.Length; ++i)
        {
            ps[i].Clear();
        }
    }


    private void SetEffect(GameObject effect, Transform p, Vector3 pos)
    {
        // Parent is set first, so pos and the identity rotation apply in world space while the
        // scale of 1 is relative to p.
        effect.transform.parent = p;
        effect.transform.position = pos;
        effect.transform.rotation = Quaternion.identity;
        effect.transform.localScale = Vector3.one;
    }

    private IEnumerator DestroyEffectDelay(GameObject go, float time)
    {
        // A negative time ends at once and leaves the copy playing until DestroyEffect is called.
        if (time < 0)
            yield break;

        yield return new WaitForSeconds(time);
        // Skips copies destroyed during the wait.
        if (go)
        {
            DestroyEffect(go);
        }
    }
}
