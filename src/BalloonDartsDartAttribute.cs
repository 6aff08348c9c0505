/*
 * A dart's lifetime after it is thrown. A physics collision freezes it, turns its collider into a
 * trigger and returns it to the pool after a short tween; a trigger contact with a balloon or the
 * bullseye scores instead. CheckScore sets points by balloon type, grants tickets for mode 2,
 * multiplies by any bonus found under the balloon's "Delete" child, spawns a replacement balloon
 * and pools the hit one. The isTriggerCheck flag lets only the first contact of each enable do
 * anything.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class BalloonDartsDartAttribute : BaseBehaviour
{
    private BalloonDartsGameMain dartGameMain;
    /// <summary>
    /// Pooling delay after hitting anything other than the duckboard.
    /// </summary>
    private float delayTime = 0.3f;
    public bool isTureDart = true;
    private bool isTriggerCheck = false;
    private List<Transform> joins = new List<Transform>();
    /// <summary>
    /// Darts come back from the pool, so the flag must be cleared on each enable or a reused dart
    /// could never score.
    /// </summary>
    void OnEnable() {
        isTriggerCheck = false;
    }
    void Start()
    {
        GameObject go = GameObject.Find("GameMain");
        dartGameMain = go.GetComponent<BalloonDartsGameMain>();
    }

    public void OnCollisionEnter(Collision collision)
    {
        // A kinematic trigger no longer reacts physically, and setting isTriggerCheck here means a
        // later trigger contact on this dart is ignored.
        GetComponent<Collider>().isTrigger = true;
        Rigidbody rigidbody = transformCached.GetComponent<Rigidbody>();
        rigidbody.isKinematic = true;
        isTriggerCheck = true;

        // A duckboard hit is pooled after 0.1s, faster than other hits, which wait delayTime.
        if (collision.gameObject.name.Equals("Duckboard_01")) {  
            DestoryDart(0.1f);
        } else {
            if (collision.gameObject.name.Equals("Main"))
            { 
                // Parenting to "Main" makes the dart stick and move with it until pooled.
                rigidbody.transform.parent = collision.transform;
            }
			DestoryDart(delayTime);
        }
    }

    //與Balloon碰撞時
    void OnTriggerEnter(Collider other)
    {
        if (isTriggerCheck)
        {
            return;
        }

        isTriggerCheck = true;
        BalloonDartsBalloonAttribute attr = other.gameObject.GetComponent<BalloonDartsBalloonAttribute>();


        //与气球碰撞
        if (attr)
        {
            CheckScore(attr, other.gameObject);
        }
        //当与bullsEye碰撞时
        else if (other.gameObject.name.Equals("BullsEye"))
        {
            // The bullseye pops everything: each child of the sibling "Center" is collected, then
            // every child of those is scored; three joins holding two balloons each give six
            // CheckScore calls.
            Transform parent = other.transform.parent.FindChild("Center");
            joins.Clear();
            for (int i = 0; i < parent.childCount; i++)
            {
                joins.Add(parent.GetChild(i));
            }

            for (int j = 0; j < joins.Count; j++)
            {
                for (int i = 0; i < joins[j].childCount; i++)
                {
                    Transform tp = joins[j].GetChild(i);
                    BalloonDartsBalloonAttribute attrTemp = tp.GetComponent<BalloonDartsBalloonAttribute>();
                    CheckScore(attrTemp, tp.gameObject);
                }
            }
            other.gameObject.SetActiveRecursively(false);
        }

    }

    private void CheckScore(BalloonDartsBalloonAttribute attr, GameObject other)
    {
        UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_Balloon_explosion);
        int addScore = 0;

        // Points by type: black -2, red 3, green 2 plus a special balloon, yellow 2, any other
        // type 0.
        if (attr.type == BalloonType.black)
        {
            addScore = -2;
        }
        else if (attr.type == BalloonType.red)
        {
            addScore = 3;
        }
        else if (attr.type == BalloonType.green)
        {
            addScore = 2;
            dartGameMain.CreateSpecialBalloon();
        }
        else if (attr.type == BalloonType.yellow)
        {
            addScore = 2;
        }

        // Mode 2 gives 10 tickets whatever the type, and this is not scaled by the multiplier.
        if (attr.mode == 2)
        {
            int tickets_count = 10;
            jalriNor.Cs.Singleton<GameContext>.Instance.tickets += tickets_count;
            Flurry.TicketsOut("BalloonDarts", tickets_count);
            GameBalloonDartsUI.singlton.ShowTicket(tickets_count);
        }
        // This must run before the "Delete" child is cleared below, since the bonuses are read
        // from it; a red balloon carrying an X3 bonus gives 3*3 = 9, a black one with X2 gives -4.
        addScore *= CheckReward(other.transform);
        GameBaseData.singleton.score += addScore;
        jalriNor.Cs.Singleton<GameContext>.Instance.bd_addup_score += addScore;
        TUSingleton<FlyManager>.singleton.PlayWorld(FlyType.Score,addScore.ToString(),other.transform.position,Vector3.up*0.2f,1,0);

        TUSingleton<GameEffectManager>.singleton.PlayWorldEffect(EffectType.balloon_blash, other.transform.position, false, dartGameMain.effectParent, 5);

        // The replacement is created under the same parent before the hit balloon is pooled.
        dartGameMain.CreateBalloon(attr.type, other.transform.parent, 1, 1);

        //动画效果
        Utils.DestroyChild(other.transform.FindChild("Delete"));
        other.transform.DOKill();
        PoolManager.singleton.DestroyEx(other);
    }

    //销毁飞镖
    private void DestoryDart(float time,bool isNow = false) {
		if (gameObjectCached.active)
		{
			// With isNow the dart is pooled at once; otherwise the tween below serves only as a
			// timer.
			if (isNow)
			{
				DoDestroyDart();
			}
			else
			{
				// SetUpdate(true) keeps the timer running independent of Time.timeScale.
				transformCached.DOScaleZ(1.1f, time).SetUpdate(true).OnComplete(() =>
				{
					DoDestroyDart();
				});
			}
		}
	}

	private void DoDestroyDart()
	{
		dartGameMain.GetHighestScore();

		// Only darts with isTureDart use up a dart, and the count never drops below zero.
		if (dartGameMain.dartCount > 0 && isTureDart)
		{
			dartGameMain.dartCount--;
		}
		if(gameObjectCached.active)
			PoolManager.singleton.DestroyEx(gameObjectCached);
	}

    /// <summary>
    /// 从格子中查找要奖励的
    /// </summary>
    private int CheckReward(Transform tp)
    {
        // Later matches overwrite earlier ones, so with both X4_good and X2_bad present the result
        // is 2.
        int moreScore = 1;

        DestroyReward(tp, "AddTime(Clone)", () => {
            // An AddTime bonus adds 5 seconds of game time.
            GameBaseData.singleton.gameTime += 5;
        });

        DestroyReward(tp, "Ticket(Clone)", () => {
            int tickets_count = 10;
            jalriNor.Cs.Singleton<GameContext>.Instance.tickets += tickets_count;
            Flurry.TicketsOut("BalloonDarts", tickets_count);
            GameBalloonDartsUI.singlton.ShowTicket(tickets_count);
        });

        DestroyReward(tp, "BounsX2_good(Clone)", () => {moreScore = 2;});

        DestroyReward(tp, "BounsX3_good(Clone)", () => { moreScore = 3; });

        DestroyReward(tp, "BounsX4_good(Clone)", () => { moreScore = 4; });

        DestroyReward(tp, "BounsX2_bad(Clone)", () => { moreScore = 2; });

        DestroyReward(tp, "BounsX3_bad(Clone)", () => { moreScore = 3; });

        DestroyReward(tp, "BounsX4_bad(Clone)", () => { moreScore = 4; });

        return moreScore;
    }

    private void DestroyReward(Transform tp, string path, System.Action func)
    {
        // Bonuses are looked up under "Delete/"; if the child is missing, nothing happens,
        // otherwise the callback runs before the child is pooled.
        Transform t = tp.FindChild("Delete/" + path);
        if (t != null)
        {
            if (func != null)
            {
                func();
            }
            PoolManager.singleton.DestroyEx(t.gameObject);
        }
    }
}
