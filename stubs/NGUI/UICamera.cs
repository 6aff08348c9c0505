// Stand-in for NGUI's UICamera: the hovered object (null unless a test sets it) and the camera
// of the first enabled UICamera. No input is processed.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static GameObject hoveredObject;

    static readonly List<UICamera> list = new List<UICamera>();

    public static Camera mainCamera
    {
        get
        {
            foreach (UICamera c in list)
                if (c != null && c.enabled) return c.GetComponent<Camera>();
            return null;
        }
    }

    void Awake()
    {
        list.RemoveAll(c => c == null);
        if (!list.Contains(this)) list.Add(this);
    }

    void OnDestroy()
    {
        list.Remove(this);
    }
}
