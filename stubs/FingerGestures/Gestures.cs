// Stand-in for FingerGestures' gesture classes (Gesture, ContinuousGesture, DragGesture,
// SwipeGesture, TapGesture): plain holders of what the handlers read, settable by tests.
using UnityEngine;

public enum ContinuousGesturePhase
{
    None,
    Started,
    Updated,
    Ended,
}

public abstract class Gesture
{
    public float ElapsedTime { get; set; }
    public FingerGestures.IFingerList Fingers { get; set; }
    public Vector2 Position { get; set; }
    public GameObject Selection { get; set; }
    public GameObject StartSelection { get; set; }
}

public abstract class ContinuousGesture : Gesture
{
    public ContinuousGesturePhase Phase { get; set; }
}

public class DragGesture : ContinuousGesture
{
    public Vector2 TotalMove { get; set; }
}

public class SwipeGesture : Gesture
{
    public Vector2 Move { get; set; }
}

public class TapGesture : Gesture
{
}
