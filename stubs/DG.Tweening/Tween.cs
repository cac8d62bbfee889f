// Stand-in for DOTween (DG.Tweening): the tween base class, Tweener, Sequence and the tween settings.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    /// <summary>
    /// Only these two eases exist in this stub, unlike DOTween, whose Ease enum offers many more
    /// curves. Any other ease name will not compile.
    /// </summary>
    public enum Ease { Linear, OutQuad }

    public abstract class Tween
    {
        internal bool killed, paused, started, completed, unscaled;
        internal int loops = 1, completedLoops, createdFrame;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal Sequence owner;
        internal UnityEngine.Object target;

        internal abstract float Duration { get; } // one loop, in seconds
        internal virtual void Startup() { } // reads start values, once, when the tween first plays
        internal abstract void Render(float t); // shows time t (0..Duration) of the current loop
        internal virtual void Rewind() { }

        internal float Eased(float t)
        {
            float d = Duration, x = d > 0f ? Math.Clamp(t / d, 0f, 1f) : 1f;
            return ease == Ease.Linear ? x : 1f - (1f - x) * (1f - x);
        }

        internal void EnsureStarted() { if (!started) { started = true; Startup(); } }

        // Advances a top-level tween by dt, wrapping loops (restart) and completing it.
        internal void Step(float dt)
        {
            if (killed || paused || completed) return;
            EnsureStarted();
            elapsed += dt;
            float d = Duration;
            while (!killed)
            {
                if (elapsed < d - 1e-5f) { Render(elapsed); return; } // float sums of dt may fall just short
                Render(d);
                if (killed) return;
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops) { Complete(); return; }
                elapsed = Math.Max(0f, elapsed - d);
                Rewind();
                if (d <= 1e-5f) return;
            }
        }

        void Complete()
        {
            completed = true;
            onComplete?.Invoke();
            Kill();
        }

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete && !completed)
            {
                EnsureStarted();
                Render(Duration);
                if (killed) return;
                Complete();
                return;
            }
            killed = true;
            if (this is Sequence s) foreach (var c in s.children) c.tween.Kill();
        }

        public bool IsActive() => !killed;
        public bool IsPlaying() => !killed && !paused && !completed && (owner == null || owner.IsPlaying());
    }

    // A tween of one value from a start to an end.
    public class Tweener : Tween
    {
        readonly float duration;
        readonly Action startup;
        readonly Action<float> apply;

        internal Tweener(float duration, UnityEngine.Object target, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = Math.Max(0f, duration);
            this.startup = startup;
            this.apply = apply;
        }

        internal override float Duration => duration;
        internal override void Startup() => startup?.Invoke();
        internal override void Render(float t) { if (!killed) apply(Eased(t)); }
    }

    // Tweens played one after the other; it owns and drives the appended tweens.
    public sealed class Sequence : Tween
    {
        internal sealed class Child { public Tween tween; public float at; public bool done; }
        internal readonly List<Child> children = new List<Child>();
        float length;

        internal Sequence() { ease = Ease.Linear; }

        internal override float Duration => length;

        static float FullLength(Tween t) => t.Duration * Math.Max(1, t.loops);

        public Sequence Append(Tween t)
        {
            if (t == null || t == this || t.owner != null) return this;
            DOTween.Remove(t);
            t.owner = this;
            children.Add(new Child { tween = t, at = length });
            length += FullLength(t);
            return this;
        }

        internal override void Render(float t)
        {
            float pos = Eased(t) * length;
            foreach (var c in children.ToArray())
            {
                var tw = c.tween;
                if (killed) return;
                if (tw.killed || pos < c.at || (c.done && pos >= c.at + FullLength(tw))) continue;
                tw.EnsureStarted();
                float full = FullLength(tw), lt = Math.Min(pos - c.at, full), d = tw.Duration;
                tw.elapsed = lt;
                tw.Render(lt >= full || d <= 0f ? d : lt % d);
                if (lt >= full && !c.done) { c.done = true; tw.onComplete?.Invoke(); }
            }
        }

        internal override void Rewind()
        {
            foreach (var c in children) c.done = false;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.ease = ease; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { if (t != null) t.unscaled = isIndependentUpdate; return t; }

        /// <summary>-1 loops forever; each loop restarts from the start values.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            // This stub takes no LoopType argument, so every loop restarts from the start values.
            // DOTween also has a SetLoops overload that takes Yoyo or Incremental.
            if (t != null && !t.started) t.loops = loops < 0 ? -1 : Math.Max(1, loops);
            return t;
        }

        public static T Play<T>(this T t) where T : Tween { if (t != null) t.paused = false; return t; }
        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.paused = true; return t; }
    }
}
