// Stand-in for NGUI's UIRoot: the manual height the UI is laid out for.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 800;

    public int activeHeight { get { return manualHeight; } }
}
