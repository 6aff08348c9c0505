// Stand-in for NGUI's UITweener and TweenAlpha: plays forward or back over its duration in
// unscaled time while enabled, then disables itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float factor;
    int direction = 1;

    public void PlayForward() { Play(1); }

    public void PlayReverse() { Play(-1); }

    void Play(int dir)
    {
        direction = dir;
        enabled = true;
        Sample(factor);
    }

    // Back to the start of the current direction (0 forward, 1 in reverse).
    public void ResetToBeginning()
    {
        factor = direction < 0 ? 1f : 0f;
        Sample(factor);
    }

    void Update()
    {
        factor += duration > 0f ? direction * Time.unscaledDeltaTime / duration : direction;
        bool finished = direction > 0 ? factor >= 1f : factor <= 0f;
        factor = Mathf.Clamp01(factor);
        Sample(factor);
        if (!finished) return;
        enabled = false;
        EventDelegate.Execute(onFinished);
    }

    internal abstract void Sample(float f);
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    internal override void Sample(float f)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.alpha = from + (to - from) * f;
    }
}
