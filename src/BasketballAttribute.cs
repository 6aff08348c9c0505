/*
 * Per-ball flags that the hoop trigger and floor collider read and set to decide scoring and
 * pooling.
 */
using UnityEngine;

public class BasketballAttribute : BaseBehaviour {
    public bool isPlaying = false;
    public bool isBouquet = false;
    public bool isMatInstanced = false;
    public bool isBounusBall = false;//最后一个球特征
    public bool isHasShowSceessfulWin = false;//展示成功跳转胜利
    public bool isFloor = false;//落地
}
