/*
 * Moves a transform endlessly along one of several looping local paths centred on a given start
 * position. OrbitPlay places the transform, kills its running tweens and picks a path builder by
 * type. Each builder fills the shared posList with points relative to the current local position,
 * reverses them if asked, and loops a linear DOTween path over a copy. Loop time is a base value
 * divided by ratio, so a higher ratio moves faster.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class BasketballFrameOrbit : TUSingleton<BasketballFrameOrbit> {

    /// <summary>
    /// Scratch list shared by every path: each builder clears and refills it, so its contents are
    /// valid only until the next call.
    /// </summary>
    private List<Vector3> posList = new List<Vector3>();

    private Vector3 localPos;

    public override void Awake()
    {
        base.Awake();
    }

    public void OrbitPlay(Transform t, OrbitType type, float ratio, Vector3 _pos, bool isResvert)
    {
        // Set before the builders read t.localPosition, so _pos becomes the path centre.
        t.localPosition = _pos;
        // DOKill(false) stops earlier tweens without completing them, so an old path can't keep
        // moving the transform.
        t.DOKill(false);
        // Base times are seconds per loop, for example ratio 2 gives PingPongX 10 s and Circle 20
        // s. A type with no case here only places the transform and stops it.
        switch (type)
        {
            case OrbitType.PingPongX:
                PathX(t, (20 / ratio), isResvert);
                break;
            case OrbitType.PingPongY:
                PathY(t, (20 / ratio), isResvert);
                break;
            case OrbitType.M:
                PathM(t, (40 / ratio), isResvert);
                break;
            case OrbitType.Circle:
                PathCircle(t, (40 / ratio), isResvert);
                break;
            case OrbitType.Diagonal_00_11:
                PathDiagonal0011(t, (26.7f / ratio), isResvert);
                break;
            case OrbitType.Diagonal_10_01:
                PathDiagonal1001(t, (26.7f / ratio), isResvert);
                break;
        }
    }

    //X轴四个坐标点
    void GetXPath(Vector3 initPos)
    {
        // Centre, one unit left, one unit right, back to centre. Ending on the start point lets
        // the loop restart without a jump.
        posList.Clear();
        SetPos(initPos.x, initPos.y, initPos.z);
        SetPos(initPos.x - 1f, initPos.y, initPos.z);
        SetPos(initPos.x + 1, initPos.y, initPos.z);
        SetPos(initPos.x, initPos.y, initPos.z);
    }

    //Y轴四个坐标点
    void GetYPath(Vector3 initPos)
    {
        posList.Clear();
        SetPos(initPos.x, initPos.y, initPos.z);
        SetPos(initPos.x, initPos.y + 1, initPos.z);
        SetPos(initPos.x, initPos.y - 1, initPos.z);
        SetPos(initPos.x, initPos.y, initPos.z);
    }

    //圆周运动的坐标点
    void GetCirclePath(float r, Vector3 initPos)
    {
        posList.Clear();
        // i runs 0 to 360 in steps of 4, giving 91 points with the last equal to the first. The
        // point at 0 lies r above the centre, and the next ones move toward +x, so the direction
        // is clockwise with x right and y up.
        for (int i = 0; i <= 360; i += 4)
        {
            SetPos(initPos.x + r * Mathf.Sin(i / 180f * Mathf.PI), initPos.y + r * Mathf.Cos(i / 180f * Mathf.PI), initPos.z);
        }
    }

    //M运动的坐标点
    void GetMPath(float step, Vector3 initPos)
    {
        posList.Clear();
        #region M
        // Each outer leg goes up and back down. Left side: centre to (-step,+step), down to
        // (-step,0), up again, then back to centre. The right side mirrors this with +step.
        SetPos(initPos.x, initPos.y, initPos.z);
        SetPos(initPos.x - step, initPos.y + step, initPos.z);
        SetPos(initPos.x - step, initPos.y, initPos.z);
        SetPos(initPos.x - step, initPos.y + step, initPos.z);
        SetPos(initPos.x, initPos.y, initPos.z);
        SetPos(initPos.x + step, initPos.y + step, initPos.z);
        SetPos(initPos.x + step, initPos.y, initPos.z);
        SetPos(initPos.x + step, initPos.y + step, initPos.z);
        SetPos(initPos.x, initPos.y, initPos.z);
        #endregion
    }


    /// <summary>
    ///  左下->右上 对角线方向运动
    /// </summary>
    void GetDiagonal_00_11Path(Vector3 initPos)
    {
        posList.Clear();
        SetPos(initPos.x, initPos.y, initPos.z);
        // Swings to the corner 1.5 down-left, then to 1.5 up-right, then returns to centre.
        SetPos(initPos.x - 1.5f, initPos.y - 1.5f, initPos.z);
        SetPos(initPos.x + 1.5f, initPos.y + 1.5f, initPos.z);
        SetPos(initPos.x, initPos.y, initPos.z);
    }


    /// <summary>
    ///  左上->右下 对角线方向运动
    /// </summary>
    void GetDiagonal_10_01Path(Vector3 initPos)
    {
        posList.Clear();
        SetPos(initPos.x, initPos.y, initPos.z);
        // Mirror of the other diagonal: 1.5 down-right, then 1.5 up-left.
        SetPos(initPos.x + 1.5f, initPos.y - 1.5f, initPos.z);
        SetPos(initPos.x - 1.5f, initPos.y + 1.5f, initPos.z);
        SetPos(initPos.x, initPos.y, initPos.z);
    }



    /// 水平来回运动
    void PathX(Transform t, float time, bool isResvert)
    {
        GetXPath(t.localPosition);
        if (isResvert)
        {
            // Both ends are the centre, so reversing only changes the direction of travel.
            posList.Reverse();
        }
        // SetLoops(-1) repeats forever, and the linear ease keeps the speed constant over the
        // whole loop.
        t.DOLocalPath(posList.ToArray(), time).SetEase(Ease.Linear).SetLoops(-1);
    }


    /// <summary>
    /// 垂直上下运动
    /// </summary>
    void PathY(Transform t, float time, bool isResvert)
    {
        GetYPath(t.localPosition);
        if (isResvert)
        {
            posList.Reverse();
        }
        t.DOLocalPath(posList.ToArray(), time).SetEase(Ease.Linear).SetLoops(-1);
    }

    /// <summary>
    /// 圆周运动
    /// </summary>
    void PathCircle(Transform t, float time, bool isResvert)
    {
        
        // The circle is centred on the current position, so its first point lies 2 units above it.
        float r = 2f;
        GetCirclePath(r,t.localPosition);
        if (isResvert)
        {
            posList.Reverse();
        }
        // Moves up by r in a fifth of the loop time to reach the circle's first point before the
        // loop starts. The points are copied now, as a later call refills the shared list.
        Vector3[] path = posList.ToArray();
        t.DOLocalMoveY(t.localPosition.y + r,time/5).OnComplete(()=> {
            t.DOLocalPath(path, time).SetEase(Ease.Linear).SetLoops(-1);

        });
        
    }

    /// <summary>
    /// M运动
    /// </summary>
    void PathM(Transform t, float time, bool isResvert)
    {
        // The M spans 1.5 units to each side and 1.5 units up.
        float step = 1.5f;
        GetMPath(step,t.localPosition);
        if (isResvert)
        {
            posList.Reverse();
        }
        t.DOLocalPath(posList.ToArray(), time).SetEase(Ease.Linear).SetLoops(-1);
    }


    /// <summary>
    ///  左下->右上 对角线方向运动
    /// </summary>
    void PathDiagonal0011(Transform t, float time, bool isResvert)
    {
        GetDiagonal_00_11Path(t.localPosition);
        if (isResvert)
        {
            posList.Reverse();
        }
        t.DOLocalPath(posList.ToArray(), time).SetEase(Ease.Linear).SetLoops(-1);
    }


    /// <summary>
    /// 左上->右下 对角线方向运动
    /// </summary>
    void PathDiagonal1001(Transform t, float time, bool isResvert)
    {
        GetDiagonal_10_01Path(t.localPosition);
        if (isResvert)
        {
            posList.Reverse();
        }
        t.DOLocalPath(posList.ToArray(), time).SetEase(Ease.Linear).SetLoops(-1);
    }

    /// <summary>
    /// Appends one point to posList. Callers clear the list first.
    /// </summary>
    void SetPos(float x, float y, float z)
    {
        Vector3 v3 = new Vector3();
        v3.x = x;
        v3.y = y;
        v3.z = z;

        posList.Add(v3);
    }
}
