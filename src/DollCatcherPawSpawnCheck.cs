using UnityEngine;

/// <summary>
/// 抓手在生成点附近自动关闭
/// </summary>
public class DollCatcherPawSpawnCheck : BaseBehaviour
{
    private DollCatcherGameMain tmGameMain;         // 遥控器主程序

    // Use this for initialization
    void Start()
    {
        GameObject main = GameObject.Find("GameMain");
        // Needs an object named "GameMain" in the scene.
        tmGameMain = main.GetComponent<DollCatcherGameMain>();
    }
}
