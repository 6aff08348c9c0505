/*
 * An editor context-menu command that fills every child of the "Duckgame/Riverway/Ways" object
 * with 22 instances of the assigned prefab laid out in a row.
 */
using UnityEngine;

/// <summary>
/// 创建射门台鸭子
/// </summary>
public class CreateFluball : MonoBehaviour {

    public GameObject fluballPrefab;

    [ContextMenu("Create Fluballs")]
    void CreateFluballs()
    {
        Transform root = GameObject.Find("Duckgame/Riverway/Ways").transform;
        for (int i = 0; i < root.childCount; i++)
        {
            CreateFluballs(root.GetChild(i));
        }
    }

    //每个跑道创建二十二只鸭子 每只间距2米
    private void CreateFluballs(Transform p)
    {
        float duckMargin = 2;
        for (int i = 0; i < 22; i++)
        {
            Transform tsf = (Instantiate(fluballPrefab) as GameObject).transform;
            tsf.parent = p;
            // Each instance goes 2 units further back along local -Z: index 0 sits at z = 0 and
            // index 21 at z = -42.
            tsf.localPosition = -Vector3.forward * i * duckMargin;
            tsf.localScale = Vector3.one;
        }
    }
}
