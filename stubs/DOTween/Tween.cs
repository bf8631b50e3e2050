// Stand-in for DOTween (DG.Tweening): a small real tween engine driven by the stand-in's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Ease lists only some of DOTween's eases. The real enum has many more, such as InSine,
    /// OutElastic and InOutBounce.
    /// </summary>
    public enum Ease { Linear, OutSine, InOutQuad, OutQuad, InCubic, InQuart, OutCirc, OutBack, InFlash, InOutFlash }
    /// <summary>
    /// DOTween's LoopType also has Yoyo, which this stub cannot express.
    /// </summary>
    public enum LoopType { Restart, Incremental }
    /// <summary>
    /// DOTween's PathMode also has Ignore, TopDown2D and Sidescroller2D.
    /// </summary>
    public enum PathMode { Full3D }
    /// <summary>
    /// DOTween's PathType also has CubicBezier.
    /// </summary>
    public enum PathType { Linear, CatmullRom }
    /// <summary>
    /// DOTween's RotateMode also has FastBeyond360, WorldAxisAdd and LocalAxisAdd.
    /// </summary>
    public enum RotateMode { Fast }
    /// <summary>
    /// DOTween's AxisConstraint also has W = 16.
    /// </summary>
    [Flags] public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8 }

    /// <summary>Holds the running tweens and advances them once per frame.</summary>
    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence() { return Add(new Sequence()); }

        public static Tweener To(Core.DOGetter<float> getter, Core.DOSetter<float> setter, float endValue, float duration)
        { return Add(Tweener.Value(null, getter, setter, endValue, duration, (a, b, f) => a + (b - a) * f, (a, b) => Math.Abs(b - a))); }

        public static Tweener To(Core.DOGetter<int> getter, Core.DOSetter<int> setter, int endValue, float duration)
        { return Add(Tweener.Value(null, getter, setter, endValue, duration, (a, b, f) => (int)Math.Round(a + (b - a) * f), (a, b) => Math.Abs(b - a))); }

        public static Tweener To(Core.DOGetter<Color> getter, Core.DOSetter<Color> setter, Color endValue, float duration)
        { return Add(Tweener.Value(null, getter, setter, endValue, duration, Tweener.Lerp, null)); }

        /// <summary>Tweens only the alpha of a color; the other channels are read back each step.</summary>
        public static Tweener ToAlpha(Core.DOGetter<Color> getter, Core.DOSetter<Color> setter, float endValue, float duration)
        {
            return Add(Tweener.Value(null, () => getter().a, a => { Color c = getter(); c.a = a; setter(c); }, endValue, duration, (a, b, f) => a + (b - a) * f, null));
        }

        /// <summary>Kills every running tween whose target is targetOrId; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
                if (t.active && Equals(t.target, targetOrId)) { t.DoKill(complete); n++; }
            return n;
        }

        internal static int Complete(object targetOrId, bool withCallbacks)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
                if (t.active && Equals(t.target, targetOrId)) { t.DoComplete(withCallbacks); n++; }
            return n;
        }

        internal static T Add<T>(T t) where T : Tween { tweens.Add(t); return t; }

        /// <summary>Called by the stand-in's frame loop once per frame, after Update and coroutines.</summary>
        internal static void StandInUpdate(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || !t.playing || t.parent != null) continue;
                if (t.TargetGone) { t.DoKill(false); continue; }
                float d = (t.unscaled ? unscaledDeltaTime : deltaTime) * t.timeScale;
                if (t.elapsedDelay < t.delay)
                {
                    t.elapsedDelay += d;
                    if (t.elapsedDelay < t.delay) continue;
                    d = t.elapsedDelay - t.delay;
                }
                if (!t.started) t.Startup();
                t.Goto(t.elapsed + d, true);
                if (t.active && t.complete && t.autoKill) t.DoKill(false);
            }
        }

        /// <summary>Drops every tween (the host's reset).</summary>
        internal static void StandInReset()
        {
            foreach (Tween t in tweens) t.active = false;
            tweens.Clear();
        }

        /// <summary>Runs a callback; a throwing callback is printed, not fatal (safe mode).</summary>
        internal static void Call(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { EngineHost.LogException(e); }
        }
    }

    /// <summary>A tween or sequence: timing, loops, ease and callbacks.</summary>
    public abstract class Tween
    {
        public float timeScale = 1f;
        internal object target;
        internal float duration, delay, elapsedDelay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal float overshoot = 1.70158f, period;
        internal bool active = true, playing = true, started, complete, autoKill = true, unscaled, speedBased;
        internal Sequence parent;
        internal TweenCallback onComplete, onUpdate;

        internal float Full { get { return duration <= 0 ? 0 : loops < 0 ? float.PositiveInfinity : duration * loops; } }
        internal bool TargetGone { get { return target is UnityEngine.Object o && o == null; } }

        internal virtual void Startup() { started = true; }
        /// <summary>Moves to the given time since start (without delay), firing callbacks as passed.</summary>
        internal abstract void Goto(float to, bool withCallbacks);
        /// <summary>Back to the start values, not complete.</summary>
        internal abstract void Rewind();

        internal float Evaluate(float f) { return EaseCurve(ease, f, overshoot, period); }

        internal void Finish(float to)
        {
            if (!active) return;
            DOTween.Call(onUpdate);
            if (active && to >= Full && !complete) { complete = true; DOTween.Call(onComplete); }
        }

        internal void DoComplete(bool withCallbacks)
        {
            if (!active || parent != null || loops < 0 || complete) return;
            if (TargetGone) { DoKill(false); return; }
            elapsedDelay = delay;
            if (!started) Startup();
            Goto(Full, withCallbacks);
            if (active && complete && autoKill) DoKill(false);
        }

        internal void DoKill(bool complete)
        {
            if (!active || parent != null) return;
            if (complete) DoComplete(false);
            Deactivate();
            DOTween.tweens.Remove(this);
        }

        internal virtual void Deactivate() { active = false; }

        internal static float EaseCurve(Ease e, float t, float s, float p)
        {
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.OutSine: return MathF.Sin(t * MathF.PI / 2);
                case Ease.InOutQuad: t *= 2; return t < 1 ? 0.5f * t * t : -0.5f * ((t - 1) * (t - 3) - 1);
                case Ease.InCubic: return t * t * t;
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutCirc: t -= 1; return MathF.Sqrt(1 - t * t);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                case Ease.InFlash: case Ease.InOutFlash: return Flash(e == Ease.InOutFlash, t, s, p);
                default: return -t * (t - 2);
            }
        }

        /// <summary>Flash eases: s flashes back and forth; period (-1..1) weights them toward the start or the end.</summary>
        static float Flash(bool inOut, float t, float s, float p)
        {
            int step = (int)MathF.Ceiling(t * s);
            float stepDur = 1f / s;
            t -= stepDur * (step - 1);
            float dir = step % 2 != 0 ? 1 : -1;
            if (dir < 0) t -= stepDur;
            t *= dir;
            float res;
            if (inOut) { t /= stepDur * 0.5f; res = t < 1 ? 0.5f * t * t : -0.5f * ((t - 1) * (t - 3) - 1); }
            else { t /= stepDur; res = t * t; }
            if (dir > 0 && (int)s % 2 == 0) step++;
            else if (dir < 0 && (int)s % 2 != 0) step++;
            float weighted = 0, decimals = 0;
            if (p > 0)
            {
                float whole = MathF.Truncate(s);
                decimals = s - whole;
                if (whole % 2 > 0) decimals = 1 - decimals;
                decimals = decimals * step / s;
                weighted = res * (s - step) / s;
            }
            else if (p < 0) { p = -p; weighted = res * step / s; }
            res += (weighted - res) * p + decimals;
            return res > 1 ? 1 : res;
        }
    }

    /// <summary>A tween of one value: startup reads the start, apply writes the eased value.</summary>
    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float, int> apply;   // eased fraction, loops done (Incremental)
        internal Func<float> length;         // for SetSpeedBased

        internal static Tweener Value<T>(object target, Core.DOGetter<T> get, Core.DOSetter<T> set, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, float> dist)
        {
            T start = default;
            var t = new Tweener { target = target, duration = duration };
            t.startup = () => start = get();
            t.apply = (f, loop) => set(lerp(start, end, loop + f));
            if (dist != null) t.length = () => dist(start, end);
            return t;
        }

        internal static Color Lerp(Color a, Color b, float f)
        {
            return new Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f, a.a + (b.a - a.a) * f);
        }

        internal override void Startup()
        {
            base.Startup();
            startup?.Invoke();
            if (speedBased && length != null) duration = length() / duration;
        }

        internal override void Goto(float to, bool withCallbacks)
        {
            if (!started) Startup();
            float full = Full;
            elapsed = to = Math.Clamp(to, 0, full);
            int loop = 0;
            float f = 1;
            if (duration > 0 && to < full) { loop = (int)(to / duration); f = to / duration - loop; }
            else if (duration > 0) loop = loops - 1;
            if (!TargetGone)
            {
                try { apply(Evaluate(f), loopType == LoopType.Incremental ? loop : 0); }
                catch (Exception e)
                {
                    EngineHost.LogException(e);
                    if (parent == null) { DoKill(false); return; }
                }
            }
            Finish(to);
        }

        internal override void Rewind()
        {
            if (started && !TargetGone) apply(0, 0);
            elapsed = 0;
            complete = false;
        }
    }

    /// <summary>Typed tweener (DOPath returns TweenerCore&lt;Vector3, Path, PathOptions&gt;).</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener
    {
        internal TPlugOptions plugOptions;
    }

    /// <summary>Drives owned tweens and callbacks on one timeline.</summary>
    public sealed class Sequence : Tween
    {
        class Item { public float start, end; public Tween tween; public TweenCallback callback; }

        readonly List<Item> items = new List<Item>();
        internal float lastInsert;
        float pos = -1;   // position reached in the current loop; -1 before its first step
        int loop;

        internal Sequence() { ease = Ease.Linear; }

        internal void AddTween(float at, Tween t)
        {
            if (t == null || !t.active || t.parent != null) return;
            DOTween.tweens.Remove(t);
            t.parent = this;
            t.autoKill = false;
            t.speedBased = false;
            at += t.delay;
            t.delay = t.elapsedDelay = 0;
            if (t.loops < 0) t.loops = 1;
            lastInsert = at;
            AddItem(new Item { start = at, end = at + t.duration * t.loops, tween = t });
        }

        internal void AddCallback(float at, TweenCallback cb)
        {
            lastInsert = at;
            AddItem(new Item { start = at, end = at, callback = cb });
        }

        void AddItem(Item it)
        {
            int i = items.Count;
            while (i > 0 && items[i - 1].start > it.start) i--;
            items.Insert(i, it);
            if (it.end > duration) duration = it.end;
        }

        internal override void Goto(float to, bool withCallbacks)
        {
            started = true;
            float full = Full;
            elapsed = to = Math.Clamp(to, 0, full);
            int l = 0;
            float p = duration;
            if (duration > 0 && to < full) { l = (int)(to / duration); p = to - l * duration; }
            else if (duration > 0) l = loops - 1;
            while (loop < l)
            {
                Run(duration, withCallbacks);
                if (!active) return;
                RewindItems();
                pos = -1;
                loop++;
            }
            Run(p, withCallbacks);
            Finish(to);
        }

        void Run(float to, bool withCallbacks)
        {
            if (ease != Ease.Linear && duration > 0) to = duration * Evaluate(to / duration);
            float from = pos;
            pos = to;
            foreach (Item it in items.ToArray())
            {
                if (!active) return;
                if (it.start > to || it.end <= from) continue;
                if (it.tween != null) it.tween.Goto(to - it.start, withCallbacks);
                else if (withCallbacks) DOTween.Call(it.callback);
            }
        }

        void RewindItems()
        {
            for (int i = items.Count - 1; i >= 0; i--)
                if (items[i].tween != null && items[i].tween.started) items[i].tween.Rewind();
        }

        internal override void Rewind()
        {
            RewindItems();
            pos = -1;
            loop = 0;
            elapsed = 0;
            complete = false;
        }

        internal override void Deactivate()
        {
            base.Deactivate();
            foreach (Item it in items) it.tween?.Deactivate();
        }
    }
}
