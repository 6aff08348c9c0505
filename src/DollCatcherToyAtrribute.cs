using UnityEngine;

/// <summary>
/// 属性
/// </summary>
public class DollCatcherToyAtrribute : BaseBehaviour
{
    [HideInInspector]
    public ToyType type;                    // 检测处理类别
    /// <summary>
    /// Set to false whenever a toy is spawned.
    /// </summary>
    [HideInInspector]
    public bool isChecked;                  // 是否检查过了
}
