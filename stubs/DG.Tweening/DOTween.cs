// Stand-in for DOTween (DG.Tweening): the DOTween entry points and the per-frame driver.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();

        static DOTween()
        {
            EngineHost.TweenStep += Update;
            EngineHost.ResetHooks += () => KillAll();
        }

        /// <summary>Tweens the getter's value (read when the tween starts) to endValue.</summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0f;
            return Add(new Tweener(duration, null, () => start = getter(), p => setter(start + (endValue - start) * p)));
        }

        /// <summary>A virtual tween that calls setter with values from startValue to endValue.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Add(new Tweener(duration, null, null, p => setter(startValue + (endValue - startValue) * p)));
        }

        public static Sequence Sequence() => Add(new Sequence());

        /// <summary>Kills every top-level tween (and the tweens their sequences own); returns how many.</summary>
        public static int KillAll(bool complete = false)
        {
            var all = active.ToArray();
            active.Clear();
            int n = 0;
            foreach (var t in all) if (!t.killed) { t.Kill(complete); n++; }
            return n;
        }

        internal static T Add<T>(T t) where T : Tween
        {
            t.createdFrame = Time.frameCount;
            active.Add(t);
            return t;
        }

        internal static void Remove(Tween t) => active.Remove(t);

        // Once per frame: tweens created during this frame wait for the next one.
        static void Update()
        {
            int frame = Time.frameCount;
            foreach (var t in active.ToArray())
            {
                if (t.killed || t.owner != null || t.createdFrame == frame) continue;
                if (t.target is not null && !t.target) { t.Kill(); continue; } // safe mode: target destroyed
                try { t.Step(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime); }
                catch (Exception e) { Debug.LogException(e); t.Kill(); }
            }
            active.RemoveAll(t => t.killed || t.owner != null);
        }
    }
}
