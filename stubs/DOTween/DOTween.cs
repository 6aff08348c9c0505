// Stand-in for DOTween (DG.Tweening): the DOTween entry points, the enums and delegates the game
// names, and the hidden "[DOTween]" runner whose Update advances every live tween. Tweens move
// linearly whatever their Ease; safe mode: a failing tween is killed with a warning.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    public enum Ease { Linear, InQuad, OutQuad, InOutQuad, OutQuint, InOutQuint, OutExpo, InOutElastic, InBack, OutBack, InOutBack, Flash, OutFlash }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum PathMode { Full3D }
    public enum PathType { Linear }
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenRunner runner;

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            Register(s);
            return s;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Create(null, duration, () =>
            {
                float s = getter();
                return p => setter(Lerp(s, endValue, p));
            });
        }

        // Tweens only the alpha; the other channels are read afresh at each step.
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return Create(null, duration, () =>
            {
                float s = getter().a;
                return p => { Color c = getter(); c.a = Lerp(s, endValue, p); setter(c); };
            });
        }

        // Kills the live tweens whose target is targetOrId; returns how many.
        public static int Kill(object targetOrId, bool complete = false)
        {
            DropStale();
            if (targetOrId == null) return 0;
            int killed = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || !ReferenceEquals(t.target, targetOrId)) continue;
                t.Kill(complete);
                killed++;
            }
            return killed;
        }

        // A shortcut's tween: prepare reads the start value (at the first step) and returns the
        // setter for progress p (0 = start, 1 = end, n = after n Incremental loops).
        internal static Tweener Create(object target, float duration, Func<Action<float>> prepare)
        {
            Tweener t = new Tweener { target = target, duration = Mathf.Max(0f, duration), prepare = prepare };
            Register(t);
            return t;
        }

        // A shortcut on a null or destroyed target gives a dead tween that settings still chain on.
        internal static Tweener Shortcut(UnityEngine.Object target, float duration, Func<Action<float>> prepare)
        {
            if (target == null)
            {
                Debug.LogWarning("DOTween: the tween's target is null or destroyed, so it is not started");
                return new Tweener { active = false };
            }
            return Create(target, duration, prepare);
        }

        internal static bool Gone(object target)
        {
            UnityEngine.Object o = target as UnityEngine.Object;
            return target == null || (o is not null && o == null);
        }

        internal static float Lerp(float a, float b, float p) { return a * (1f - p) + b * p; }
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float p) { return a * (1f - p) + b * p; }
        internal static Color Lerp(Color a, Color b, float p)
        {
            return new Color(Lerp(a.r, b.r, p), Lerp(a.g, b.g, p), Lerp(a.b, b.b, p), Lerp(a.a, b.a, p));
        }

        static void Register(Tween t)
        {
            DropStale();
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                runner = go.AddComponent<DOTweenRunner>();
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
            tweens.Add(t);
        }

        // A fresh world dropped the runner: the tweens of the old world go with it.
        internal static void DropStale()
        {
            if (runner != null || tweens.Count == 0) return;
            foreach (Tween t in tweens) t.Deactivate();
            tweens.Clear();
        }

        internal static void Remove(Tween t)
        {
            t.Deactivate();
            tweens.Remove(t);
        }

        internal static void Unlist(Tween t) { tweens.Remove(t); }

        internal static void Fail(Tween t, Exception e)
        {
            Debug.LogWarning("DOTween: a tween was killed because it failed (" + e.GetType().Name + ": " + e.Message + ")");
            Remove(t);
        }

        internal static void Update(DOTweenRunner caller)
        {
            if (caller != runner) return;
            float scaled = Time.deltaTime, unscaled = Time.unscaledDeltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || !t.playing) continue;
                try
                {
                    t.Advance(t.independentUpdate ? unscaled : scaled);
                }
                catch (Exception e)
                {
                    Fail(t, e);
                    continue;
                }
                if (t.complete) Remove(t);
            }
        }
    }

    // The hidden object that drives the tweens in the player loop.
    sealed class DOTweenRunner : MonoBehaviour
    {
        void Update() { DOTween.Update(this); }
    }
}
