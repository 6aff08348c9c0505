/*
 * When a ball first hits this collider, it is marked as landed. One second later, a bonus ball
 * raises the win display once, and a ball that is still playing goes back to the pool with its
 * landed flag cleared.
 */
using UnityEngine;
using System.Collections;

public class BasketballFloorCheck : BaseBehaviour {
    BasketballGameMain ballGameMain;

    // Use this for initialization
    void Start()
    {
        GameObject obj = GameObject.Find("GameMain");
        ballGameMain = obj.GetComponent<BasketballGameMain>();
    }

    public void OnCollisionEnter(Collision collision)
    {
        GameObject obj = collision.gameObject;
        BasketballAttribute ba = obj.GetComponent<BasketballAttribute>();


        // isFloor is set right away so that repeated contacts during the one-second wait don't
        // start more coroutines.
        if (ba && !ba.isFloor)
        {
            StartCoroutine(DestroyBall(ba, 1f));
            ba.isFloor = true;
        }
    }

    IEnumerator DestroyBall(BasketballAttribute bc, float time)
    {
        yield return new WaitForSeconds(time);

        if (bc.isBounusBall && !bc.isHasShowSceessfulWin)
        {
            GameBaseData.singleton.isShowSucceful = true;
            bc.isHasShowSceessfulWin = true;
        }

        if (bc.isPlaying)
        {
            PoolManager.singleton.DestroyEx(bc.gameObject);
            // Cleared so that the pooled ball can score again when it is reused.
            bc.isFloor = false;
        }
    }
}
