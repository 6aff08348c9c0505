// Stand-in for FingerGestures' finger events (FingerEvent, FingerDownEvent, FingerUpEvent):
// plain holders of the selected object, settable by tests.
using UnityEngine;

public abstract class FingerEvent
{
    public GameObject Selection { get; set; }
}

public class FingerDownEvent : FingerEvent
{
}

public class FingerUpEvent : FingerEvent
{
}
