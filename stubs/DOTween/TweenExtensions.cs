// Stand-in for DOTween's TweenExtensions and TweenSettingsExtensions (DG.Tweening): control
// (IsPlaying, Kill, Pause, Play) and settings (loops, update mode, callbacks, Append). Ease is
// accepted and ignored: every tween is linear. None of these throw on a null or dead tween.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static bool IsPlaying(this Tween t)
        {
            DOTween.DropStale();
            return t != null && t.active && t.playing && !t.complete;
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (t.owner != null)
            {
                Debug.LogWarning("DOTween: a tween inside a Sequence can't be killed on its own");
                return;
            }
            if (complete)
            {
                try
                {
                    t.Finish();
                }
                catch (Exception e)
                {
                    DOTween.Fail(t, e);
                    return;
                }
            }
            DOTween.Remove(t);
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null) t.playing = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null) t.playing = true;
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        // The tween leaves the global list and is driven by the sequence, after what is already there.
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s == null || t == null || !s.active || !t.active || t.owner != null || t == s) return s;
            DOTween.Unlist(t);
            t.owner = s;
            if (t.loops < 0) t.loops = 1;   // no endless loops inside a Sequence
            s.items.Add(t);
            return s;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onStepComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween { return t; }

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { return t; }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null) t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null) t.loopType = loopType;
            return SetLoops(t, loops);
        }

        // Tags the tween with a target, so that DOKill or DOTween.Kill on that target reaches it.
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null) t.target = target;
            return t;
        }

        // true: unscaled time (Time.unscaledDeltaTime) instead of Time.deltaTime.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null) t.independentUpdate = isIndependentUpdate;
            return t;
        }
    }
}
