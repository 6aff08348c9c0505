/*
 * Once StartMove is called, this moves a duck forward each frame, speeding up as the round clock
 * runs down. It returns the duck to the pool after the duck drifts 65 units from its starting
 * local position. In tutorial mode it also freezes time two seconds after starting and shows a tap
 * hint at the duck's screen position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 射击鸭子属性
/// </summary>
public class ShootGalleryDuckAttribute : BaseBehaviour
{
    [HideInInspector]
    public DuckType type;                           // 鸭子类型
    [HideInInspector]
    public bool isTutorial;                         // 是否教学关卡
    private bool isMove;                            // 鸭子是否在移动
    private float curSpeed;                         // 鸭子当前速度
    private Vector3 startLocalPos;                 // 鸭子的初始位置
    private ShootGalleryGameMain sgGameMain;        // 射击游戏脚本

    void Start()
    {
        GameObject main = GameObject.Find("GameMain");
        sgGameMain = main.GetComponent<ShootGalleryGameMain>();
    }

    void Update()
    {
        if (isMove)
        {
            // 鸭子加速
            if (sgGameMain.startSpeed > 0)
                curSpeed = sgGameMain.startSpeed + (1 - GameBaseData.singleton.gameTime / GameBaseData.singleton.gameTimeMax) * 2;
            else
                curSpeed = 0;
            // Speed is startSpeed plus up to 2 more as gameTime falls toward 0. With startSpeed 1
            // and half the time left, speed is 1 + 0.5 × 2 = 2, so the duck moves 10 units per
            // second. A non-positive startSpeed halts the duck.
            transformCached.position += transformCached.forward * Time.deltaTime * 5 * curSpeed;
            // 距离过大删除鸭子
            if (Vector3.Distance(transformCached.localPosition, startLocalPos) > 65)
            {
                // Children under "Delete" are destroyed before the duck goes back to the pool, and
                // isMove stays false until the next StartMove.
                isMove = false;
                Utils.DestroyChild(transformCached.FindChild("Delete"));
                PoolManager.singleton.DestroyEx(gameObjectCached);
            }
        }
    }

    public void StartMove()
    {
        startLocalPos = transformCached.localPosition;
        isMove = true;
        if (isTutorial)
        {
            StartCoroutine(ShowFingerDelay());
        }
    }

    IEnumerator ShowFingerDelay()
    {
        // The wait uses scaled time. Time is then frozen at 0, and nothing here restores it.
        yield return new WaitForSeconds(2);
        GameShootGalleryUI.singlton.UpdateFingerTap(Utils.GetScreenPos(transformCached.position));
        Utils.SetTimeScale(0);
    }
}
