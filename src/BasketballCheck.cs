/*
 * Awards points when a ball enters this trigger and adds them to the round score and the running
 * total. A bouquet ball earns double the base value, and the bonus ball earns a fixed 10 or 5.
 * Each scoring entry then refreshes the record through the shared game object and plays a hit
 * sound, a floating score and a goal effect.
 */
using UnityEngine;
using jalriNor.Cs;

public class BasketballCheck : BaseBehaviour {
    /// <summary>
    /// While true, every ball entering this trigger is ignored, so only a collider with this
    /// cleared can score.
    /// </summary>
    public bool isEntrance = true;
    BasketballGameMain bgmain;

    //每个球的分数
    private int score = 0;

    [HideInInspector]
    public int curScore;
    void Start()
    {
        GameObject obj = GameObject.Find("GameMain");
        bgmain = obj.GetComponent<BasketballGameMain>();
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject)
        {
            BasketballAttribute ba = other.gameObject.GetComponent<BasketballAttribute>();

            if (!ba)
                return;
            else
            {
                // Once the result is in, only the bonus ball can still score.
                if (bgmain.hasGetResult && !ba.isBounusBall)
                    return;
                if (isEntrance)
                    return;
                // A ball that has already touched the floor never scores.
                if (ba.isFloor)
                    return;
                if (ba.isBouquet)
                {
                    score = curScore * 2;
                    if (ba.isBounusBall)
                    {
                        HandleLastBall(10);
                    }
                    else
                    {
                        SoundController.singleton.Play(SoundType.fx_BM_hit1);
                    }
                }
                else
                {
                    score = curScore;
                    if (ba.isBounusBall)
                    {
                        HandleLastBall(5);
                    }
                    else
                    {
                        SoundController.singleton.Play(SoundType.fx_BM_hit1);
                    }
                }

                GameBaseData.singleton.score += score;
                GameContext.Instance.bm_addup_score += score;
                bgmain.GetHighestRecord();
                FlyManager.singleton.PlayWorld(FlyType.Score, score.ToString(), other.gameObject.transform.position, Vector3.up * 0.2f, 1, 0);
                GameEffectManager.singleton.PlayLocalEffect(EffectType.basketball_goal, transformCached, Vector3.zero, false, 5);
            }
        }
    }

    /// <summary>
    /// Plays the bonus sound, replaces the computed score with the fixed value s, and calls
    /// FireBallARound at a point half a unit above this transform.
    /// </summary>
    private void HandleLastBall(int s)
    {
        SoundController.singleton.Play(SoundType.fx_BM_hit2);
        score = s;
        bgmain.FireBallARound(transformCached.position + Vector3.up * 0.5f);
    }
}
