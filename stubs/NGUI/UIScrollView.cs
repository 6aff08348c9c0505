// Stand-in for NGUI's UIScrollView and UIDragScrollView: nothing scrolls; Press is recorded.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    bool pressed;

    public void Press(bool pressed)
    {
        this.pressed = pressed;
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}
