// Stand-in for DOTween's ShortcutExtensions (DG.Tweening): tweens on Transform, Camera and
// Material. Moves, scales and rotations are linear; paths go through their waypoints at even
// speed; shakes and punches wiggle and end where they started.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        // Moves

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Move(target, false, -1, endValue, duration, snapping);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Move(target, false, 0, new Vector3(endValue, 0f, 0f), duration, snapping);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Move(target, false, 1, new Vector3(0f, endValue, 0f), duration, snapping);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Move(target, true, -1, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Move(target, true, 0, new Vector3(endValue, 0f, 0f), duration, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Move(target, true, 1, new Vector3(0f, endValue, 0f), duration, snapping);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Move(target, true, 2, new Vector3(0f, 0f, endValue), duration, snapping);
        }

        // axis -1 moves all three; 0/1/2 moves one and leaves the others as they are at each step.
        static Tweener Move(Transform t, bool local, int axis, Vector3 end, float duration, bool snapping)
        {
            return DOTween.Shortcut(t, duration, () =>
            {
                Vector3 s = local ? t.localPosition : t.position;
                return p =>
                {
                    Vector3 v = Snap(Mix(local ? t.localPosition : t.position, DOTween.Lerp(s, end, p), axis), snapping);
                    if (local) t.localPosition = v; else t.position = v;
                };
            });
        }

        // Paths

        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D)
        {
            // pathType and pathMode are ignored here, so the waypoints are always joined by
            // straight lines, unlike DOTween, where PathType.CatmullRom draws a curve through
            // them.
            return Path(target, false, path, duration);
        }

        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D)
        {
            return Path(target, true, path, duration);
        }

        // From where the target is, through each waypoint in order, straight lines at even speed.
        static Tweener Path(Transform t, bool local, Vector3[] path, float duration)
        {
            return DOTween.Shortcut(t, duration, () =>
            {
                Vector3[] pts = new Vector3[path.Length + 1];
                pts[0] = local ? t.localPosition : t.position;
                Array.Copy(path, 0, pts, 1, path.Length);
                float[] at = new float[pts.Length];
                for (int i = 1; i < pts.Length; i++) at[i] = at[i - 1] + Vector3.Distance(pts[i - 1], pts[i]);
                return p =>
                {
                    Vector3 v = PathPoint(pts, at, Mathf.Clamp01(p));
                    if (local) t.localPosition = v; else t.position = v;
                };
            });
        }

        static Vector3 PathPoint(Vector3[] pts, float[] at, float p)
        {
            int last = pts.Length - 1;
            if (p >= 1f || at[last] <= 0f) return pts[last];
            float d = p * at[last];
            int k = 1;
            while (k < last && d > at[k]) k++;
            float seg = at[k] - at[k - 1];
            return DOTween.Lerp(pts[k - 1], pts[k], seg > 0f ? (d - at[k - 1]) / seg : 1f);
        }

        // Scales

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Scale(target, -1, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return Scale(target, -1, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Scale(target, 0, new Vector3(endValue, 0f, 0f), duration);
        }

        public static Tweener DOScaleZ(this Transform target, float endValue, float duration)
        {
            return Scale(target, 2, new Vector3(0f, 0f, endValue), duration);
        }

        static Tweener Scale(Transform t, int axis, Vector3 end, float duration)
        {
            return DOTween.Shortcut(t, duration, () =>
            {
                Vector3 s = t.localScale;
                return p => t.localScale = Mix(t.localScale, DOTween.Lerp(s, end, p), axis);
            });
        }

        // Rotations

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, false, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, true, endValue, duration, mode);
        }

        // Euler angles move linearly: Fast takes the short way on each axis, FastBeyond360 goes
        // straight to endValue (a full turn for 360), LocalAxisAdd ends at start + endValue.
        static Tweener Rotate(Transform t, bool local, Vector3 end, float duration, RotateMode mode)
        {
            return DOTween.Shortcut(t, duration, () =>
            {
                Vector3 s = local ? t.localEulerAngles : t.eulerAngles;
                Vector3 e = mode == RotateMode.LocalAxisAdd ? s + end
                    : mode == RotateMode.FastBeyond360 ? end
                    : s + ShortWay(s, end);
                return p =>
                {
                    Vector3 v = DOTween.Lerp(s, e, p);
                    if (local) t.localEulerAngles = v; else t.eulerAngles = v;
                };
            });
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return DOTween.Shortcut(target, duration, () =>
            {
                Vector3 s = target.eulerAngles;
                Vector3 e = s + ShortWay(s, endValue.eulerAngles);
                return p => target.rotation = p == 1f ? endValue : Quaternion.Euler(DOTween.Lerp(s, e, p));
            });
        }

        // Turns the target's forward (z) axis towards the point, world up kept up.
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration)
        {
            return DOTween.Shortcut(target, duration, () =>
            {
                Vector3 s = target.eulerAngles;
                Vector3 d = towards - target.position;
                Vector3 look = new Vector3(
                    -Mathf.Atan2(d.y, Mathf.Sqrt(d.x * d.x + d.z * d.z)) * Mathf.Rad2Deg,
                    Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg,
                    0f);
                Vector3 e = s + ShortWay(s, look);
                return p => target.eulerAngles = DOTween.Lerp(s, e, p);
            });
        }

        static Vector3 ShortWay(Vector3 from, Vector3 to)
        {
            return new Vector3(Delta(from.x, to.x), Delta(from.y, to.y), Delta(from.z, to.z));
        }

        // The signed angle from a to b, in [-180, 180).
        static float Delta(float a, float b)
        {
            float d = (b - a) % 360f;
            if (d >= 180f) d -= 360f;
            else if (d < -180f) d += 360f;
            return d;
        }

        // Shakes and punches: a wiggle that fades out and ends on the start value

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            // randomness and fadeOut are ignored: every shake follows the same sine along strength
            // and always fades. DOTween picks random directions within randomness and keeps full
            // strength when fadeOut is false.
            return Wiggle(target, duration, strength, 2 * vibrato, snapping);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            return Wiggle(target, duration, new Vector3(strength, strength, strength), 2 * vibrato, snapping);
        }

        // A camera shakes on its own x and y.
        public static Tweener DOShakePosition(this Camera target, float duration, float strength = 3, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            if (target == null) return DOTween.Shortcut(null, duration, null);
            Tweener tween = Wiggle(target.transform, duration, new Vector3(strength, strength, 0f), 2 * vibrato, false);
            tween.target = target;
            return tween;
        }

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
        {
            // elasticity is ignored here; in DOTween it sets how far the punch swings back past
            // the start.
            return Wiggle(target, duration, punch, vibrato, snapping);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            // elasticity is ignored here too, as in DOPunchPosition.
            return DOTween.Shortcut(target, duration, () =>
            {
                Vector3 s = target.localScale;
                return p => target.localScale = s + Offset(punch, vibrato, p);
            });
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            // randomness and fadeOut are ignored, as in DOShakePosition, so the rotation shake is
            // the same fading sine every time.
            return DOTween.Shortcut(target, duration, () =>
            {
                Quaternion s = target.localRotation;
                return p =>
                {
                    Vector3 o = Offset(strength, 2 * vibrato, p);
                    target.localRotation = o == Vector3.zero ? s : s * Quaternion.Euler(o);
                };
            });
        }

        static Tweener Wiggle(Transform t, float duration, Vector3 strength, int halfSwings, bool snapping)
        {
            return DOTween.Shortcut(t, duration, () =>
            {
                Vector3 s = t.localPosition;
                return p => t.localPosition = Snap(s + Offset(strength, halfSwings, p), snapping);
            });
        }

        // Zero at the start and end of each loop, swinging out to strength and back in between.
        static Vector3 Offset(Vector3 strength, int halfSwings, float p)
        {
            float f = p - MathF.Floor(p);
            if (f <= 0f) return Vector3.zero;
            return strength * (Mathf.Sin(f * Mathf.PI * Mathf.Max(1, halfSwings)) * (1f - f));
        }

        // Materials

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return DOTween.Shortcut(target, duration, () =>
            {
                float s = target.color.a;
                return p => { Color c = target.color; c.a = DOTween.Lerp(s, endValue, p); target.color = c; };
            });
        }

        public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
        {
            return DOTween.Shortcut(target, duration, () =>
            {
                Color s = target.GetColor(property);
                return p => target.SetColor(property, DOTween.Lerp(s, endValue, p));
            });
        }

        static Vector3 Mix(Vector3 now, Vector3 tweened, int axis)
        {
            if (axis == 0) now.x = tweened.x;
            else if (axis == 1) now.y = tweened.y;
            else if (axis == 2) now.z = tweened.z;
            else now = tweened;
            return now;
        }

        static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v;
        }
    }
}
