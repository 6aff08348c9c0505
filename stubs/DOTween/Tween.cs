// Stand-in for DOTween's Tween, Tweener and Sequence (DG.Tweening): loops (Restart, Yoyo,
// Incremental; -1 endless), OnStepComplete after each loop, OnComplete at the end. A Sequence
// plays its appended tweens one after another and rewinds them for its next loop.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;              // a shortcut's target, or SetTarget's; else null
        internal bool active = true;         // false once killed or done
        internal bool playing = true;
        internal bool complete;
        internal bool independentUpdate;
        internal int loops = 1;              // -1: endless
        internal LoopType loopType = LoopType.Restart;
        internal int doneLoops;
        internal Sequence owner;
        internal TweenCallback onComplete, onStepComplete;

        // Advances by dt; returns the time left over once the tween completes, else -1.
        internal abstract float Advance(float dt);

        // Jumps to the end and completes (endless tweens have no end).
        internal abstract void Finish();

        // Back to the start, for the next loop of the Sequence that holds it.
        internal abstract void Rewind();

        // Length of one loop.
        internal abstract float Lap { get; }

        internal float Total { get { return Lap * Math.Max(loops, 1); } }

        internal void CheckTarget()
        {
            if (target != null && DOTween.Gone(target))
                throw new InvalidOperationException("its target is null or destroyed");
        }

        // A loop is over: OnStepComplete, then completion after the last loop. True when the
        // tween must stop advancing for now (done, killed, paused, or an endless zero-length lap).
        internal bool EndLoop()
        {
            doneLoops++;
            if (onStepComplete != null) onStepComplete();
            if (!active || complete) return true;
            if (loops >= 0 && doneLoops >= loops)
            {
                Complete();
                return true;
            }
            return !playing || (loops < 0 && Lap <= 0f);
        }

        internal void Complete()
        {
            if (complete) return;
            complete = true;
            if (onComplete != null) onComplete();
        }

        internal virtual void Deactivate() { active = false; }
    }

    public class Tweener : Tween
    {
        internal Tweener() { }

        internal float duration;
        internal Func<Action<float>> prepare;
        Action<float> apply;
        float elapsed;

        internal override float Lap { get { return duration; } }

        // Sets the value at fraction f of the current loop.
        void Apply(float f)
        {
            if (apply == null) apply = prepare();
            float p = f;
            if (loopType == LoopType.Yoyo && doneLoops % 2 == 1) p = 1f - f;
            else if (loopType == LoopType.Incremental) p = doneLoops + f;
            apply(p);
        }

        internal override float Advance(float dt)
        {
            CheckTarget();
            elapsed += dt;
            for (int guard = 0; guard < 100000; guard++)
            {
                if (elapsed < duration)
                {
                    Apply(elapsed / duration);
                    return -1f;
                }
                elapsed -= duration;
                Apply(1f);
                if (EndLoop()) return complete ? elapsed : -1f;
            }
            return -1f;
        }

        internal override void Finish()
        {
            if (loops < 0 || complete) return;
            CheckTarget();
            doneLoops = loops - 1;
            Apply(1f);
            doneLoops = loops;
            Complete();
        }

        internal override void Rewind()
        {
            doneLoops = 0;
            elapsed = 0f;
            complete = false;
            if (apply != null)
            {
                CheckTarget();
                Apply(0f);
            }
        }
    }

    public class Sequence : Tween
    {
        internal Sequence() { }

        internal readonly List<Tween> items = new List<Tween>();
        int index;

        internal override float Lap
        {
            get
            {
                float sum = 0f;
                foreach (Tween t in items) sum += t.Total;
                return sum;
            }
        }

        internal override float Advance(float dt)
        {
            for (int guard = 0; guard < 100000; guard++)
            {
                for (; index < items.Count; index++)
                {
                    float left = items[index].Advance(dt);
                    if (!active || complete || left < 0f) return -1f;
                    dt = left;
                }
                if (EndLoop()) return complete ? dt : -1f;
                RewindItems();
            }
            return -1f;
        }

        internal override void Finish()
        {
            if (loops < 0 || complete) return;
            for (; index < items.Count; index++) items[index].Finish();
            Complete();
        }

        internal override void Rewind()
        {
            RewindItems();
            doneLoops = 0;
            complete = false;
        }

        // Last to first, so the first tween's start value is the one left standing.
        void RewindItems()
        {
            for (int i = items.Count - 1; i >= 0; i--) items[i].Rewind();
            index = 0;
        }

        internal override void Deactivate()
        {
            active = false;
            foreach (Tween t in items) t.Deactivate();
        }
    }
}
