// Stand-in for NGUI's UIButton: holds isEnabled and the onClick list; a click is
// EventDelegate.Execute(button.onClick).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    bool mIsEnabled = true;

    public bool isEnabled { get { return mIsEnabled; } set { mIsEnabled = value; } }
}
