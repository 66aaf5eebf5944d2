// Stand-in for DOTween's tween types and update loop (own tween engine; not DOTween's code).
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct ColorOptions { }
    public struct QuaternionOptions { }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    /// <summary>
    /// Only these eases exist here, a small part of DOTween's Ease set.
    /// </summary>
    public enum Ease { Linear, InSine, OutSine, InOutSine, OutQuad, OutExpo, InBack, OutBack }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, LocalAxisAdd }
    /// <summary>
    /// Only Normal exists, and SetUpdate ignores the type anyway, while DOTween also offers late,
    /// fixed and manual updates.
    /// </summary>
    public enum UpdateType { Normal }
    public enum ShakeRandomnessMode { Full, Harmonic }

    public abstract class Tween
    {
        internal bool independent, active = true, playing = true, started, completed, relative;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal float overshoot = 1.70158f;
        internal TweenCallback onComplete;
        internal float elapsed, duration;
        internal Object target;
        internal Sequence parent;

        internal Tween() { TweenManager.Add(this); }

        internal float FullDuration => duration <= 0 ? 0 : loops < 0 ? float.PositiveInfinity : duration * loops;

        // A tween bound to a Unity object dies with it (safe mode).
        internal bool TargetGone => (object)target != null && target == null;

        // Loop index and time inside that loop for a total time t.
        internal void Split(float t, out int idx, out float local)
        {
            if (duration <= 0) { idx = 0; local = 0; return; }
            if (loops >= 0 && t >= duration * loops) { idx = loops - 1; local = duration; return; }
            idx = (int)(t / duration);
            local = t - idx * duration;
        }

        // Moves the tween to total time t. update=false is the "jump" mode of Kill(true): step callbacks are skipped.
        internal void Goto(float t, bool update)
        {
            float full = FullDuration;
            if (t >= full - 1e-5f) t = full;
            float prev = elapsed;
            if (!started) { started = true; Startup(); }
            elapsed = t;
            Apply(prev, t, update);
            if (!completed && t >= full) { completed = true; Safe(onComplete); }
        }

        internal virtual void Startup() { }
        internal abstract void Apply(float prev, float t, bool update);
        internal abstract void Rewind();

        internal virtual void Deactivate()
        {
            active = false;
            playing = false;
            TweenManager.Remove(this);
        }

        internal void DoKill(bool complete)
        {
            if (!active || parent != null) return;
            if (complete && loops >= 0 && !completed) Goto(FullDuration, false);
            Deactivate();
        }

        internal static void Safe(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); } catch (Exception e) { Debug.LogError(e); }
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener() { }
    }

    public sealed class Sequence : Tween
    {
        struct Child { public float start; public Tween tween; }
        readonly List<Child> children = new List<Child>();
        internal float lastInsert;
        internal TweenCallback onStep; // DelayedCall's callback: fires only in normal updates

        internal Sequence() { ease = Ease.Linear; }

        internal void Add(float at, Tween t)
        {
            if (t == null || t == this || t.parent != null || !t.active) return;
            TweenManager.Remove(t);
            t.parent = this;
            int i = children.Count;
            while (i > 0 && children[i - 1].start > at) i--;
            children.Insert(i, new Child { start = at, tween = t });
            lastInsert = at;
            duration = Math.Max(duration, at + t.FullDuration);
        }

        /// <summary>
        /// A sequence's own ease and LoopType.Yoyo are never read here: children always run forward
        /// in linear time and restart on each loop, while DOTween eases a sequence's whole timeline
        /// and plays Yoyo loops backwards.
        /// </summary>
        internal override void Apply(float prev, float t, bool update)
        {
            Split(prev, out int pi, out _);
            Split(t, out int ni, out float nl);
            for (int i = pi; i < ni; i++) { Run(duration, update); Step(update); RewindChildren(); }
            Run(nl, update);
            if (nl >= duration) Step(update);
        }

        void Step(bool update) { if (update) Safe(onStep); }

        void Run(float time, bool update)
        {
            for (int i = 0; i < children.Count; i++)
            {
                var c = children[i];
                if (c.start > time) break;
                if (!c.tween.completed) c.tween.Goto(time - c.start, update);
            }
        }

        void RewindChildren()
        {
            for (int i = children.Count - 1; i >= 0; i--) children[i].tween.Rewind();
        }

        internal override void Rewind()
        {
            if (!started) return;
            RewindChildren();
            elapsed = 0;
            completed = false;
        }

        internal override void Deactivate()
        {
            base.Deactivate();
            foreach (var c in children) c.tween.Deactivate();
        }
    }

    namespace Core
    {
        public class TweenerCore<T1, T2, TPlugOptions> : Tweener
        {
            readonly Func<T2> getter;
            readonly Action<T2> setter;
            readonly Func<T2, T2, float, T2> lerp;
            readonly Func<T2, T2, T2> add;
            internal Func<T2, T2, T2> fix; // end from (start, end) when the end depends on the start (rotations)
            T2 start, end;

            internal TweenerCore(Object target, Func<T2> getter, Action<T2> setter, T2 end, float duration,
                Func<T2, T2, float, T2> lerp, Func<T2, T2, T2> add)
            {
                this.target = target;
                this.getter = getter;
                this.setter = setter;
                this.end = end;
                this.duration = duration;
                this.lerp = lerp;
                this.add = add;
            }

            internal override void Startup()
            {
                if (TargetGone) return;
                try { start = getter(); } catch (Exception e) { Debug.LogError(e); }
                if (relative && add != null) end = add(start, end);
                else if (fix != null) end = fix(start, end);
            }

            internal override void Apply(float prev, float t, bool update)
            {
                Split(t, out int idx, out float local);
                float p = duration <= 0 ? 1 : local / duration;
                if (loopType == LoopType.Yoyo && idx % 2 == 1) p = 1 - p;
                float e = Eases.Eval(ease, p, overshoot);
                Set(lerp(start, end, e));
            }

            void Set(T2 v)
            {
                if (TargetGone) return;
                try { setter(v); } catch (Exception e) { Debug.LogError(e); }
            }

            internal override void Rewind()
            {
                if (!started) return;
                Set(start);
                elapsed = 0;
                completed = false;
            }
        }
    }

    static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            Engine.TweenUpdate += Tick;
            Engine.ResetHooks += tweens.Clear;
        }

        internal static void Add(Tween t) => tweens.Add(t);
        internal static void Remove(Tween t) => tweens.Remove(t);

        static void Tick()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || !t.playing || t.parent != null) continue;
                if (t.TargetGone) { t.Deactivate(); continue; }
                t.Goto(t.elapsed + (t.independent ? Time.unscaledDeltaTime : Time.deltaTime), true);
                if (t.completed) t.Deactivate();
            }
        }
    }

    static class Eases
    {
        const float Pi = (float)Math.PI;

        internal static float Eval(Ease ease, float t, float s)
        {
            switch (ease)
            {
                case Ease.InSine: return 1 - (float)Math.Cos(t * Pi / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Pi / 2);
                case Ease.InOutSine: return -((float)Math.Cos(Pi * t) - 1) / 2;
                case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                case Ease.InBack: return (s + 1) * t * t * t - s * t * t;
                case Ease.OutBack: { float u = t - 1; return 1 + (s + 1) * u * u * u + s * u * u; }
                default: return t;
            }
        }
    }
}
