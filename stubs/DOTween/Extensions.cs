// Stand-in for DOTween's extension methods (DG.Tweening): control, settings, sequences and the shortcuts the scripts call.
using System;
using System.Collections;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>Control of a created tween. A null or killed tween is ignored.</summary>
    public static class TweenExtensions
    {
        public static void Complete(this Tween t) { t?.DoComplete(false); }
        public static void Complete(this Tween t, bool withCallbacks) { t?.DoComplete(withCallbacks); }
        public static void Kill(this Tween t, bool complete = false) { t?.DoKill(complete); }
        public static T Pause<T>(this T t) where T : Tween { if (t != null && t.active) t.playing = false; return t; }
        public static T Play<T>(this T t) where T : Tween { if (t != null && t.active) t.playing = true; return t; }

        /// <summary>Back to the start values and playing again; includeDelay replays the delay, changeDelayTo (if not negative) replaces it.</summary>
        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1)
        {
            if (t == null || !t.active || t.parent != null) return;
            t.Rewind();
            if (changeDelayTo >= 0) t.delay = changeDelayTo;
            t.elapsedDelay = includeDelay ? 0 : t.delay;
            t.playing = true;
        }

        /// <summary>Yield it in a coroutine to wait until the tween completes or is killed.</summary>
        public static IEnumerator WaitForCompletion(this Tween t)
        {
            while (t != null && t.active && !t.complete) yield return null;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onUpdate = action; return t; }
        /// <summary>The object DOTween.Kill(target) and DOKill find the tween by.</summary>
        public static T SetTarget<T>(this T t, object target) where T : Tween { if (t != null) t.target = target; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null) t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { return SetEase(t, ease, 1.70158f, 0); }
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { return SetEase(t, ease, overshoot, 0); }
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            if (t != null) { t.ease = ease; t.overshoot = amplitude; t.period = period; }
            return t;
        }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { if (t != null) t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { if (t != null) t.loopType = loopType; return SetLoops(t, loops); }
        /// <summary>True: the tween runs on unscaled time.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { if (t != null) t.unscaled = isIndependentUpdate; return t; }
        /// <summary>True: the duration is read as units per second when the tween starts.</summary>
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { if (t != null) t.speedBased = isSpeedBased; return t; }

        public static Sequence Append(this Sequence s, Tween t) { s?.AddTween(s.duration, t); return s; }
        public static Sequence Join(this Sequence s, Tween t) { s?.AddTween(s.lastInsert, t); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s?.AddTween(atPosition, t); return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s?.AddCallback(s.duration, callback); return s; }
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) { s?.AddCallback(atPosition, callback); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s != null) { s.lastInsert = s.duration; s.duration += interval; }
            return s;
        }

        /// <summary>closePath goes back to the start; locked position axes keep their value, locked rotation axes keep their angle.</summary>
        public static TweenerCore<Vector3, Path, PathOptions> SetOptions(this TweenerCore<Vector3, Path, PathOptions> t, bool closePath, AxisConstraint lockPosition = AxisConstraint.None, AxisConstraint lockRotation = AxisConstraint.None)
        {
            if (t != null) { t.plugOptions.closePath = closePath; t.plugOptions.lockPositionAxis = lockPosition; t.plugOptions.lockRotationAxis = lockRotation; }
            return t;
        }

        /// <summary>The transform faces the path point lookAhead (0..1 of the path) ahead; forward and up stay the defaults.</summary>
        public static TweenerCore<Vector3, Path, PathOptions> SetLookAt(this TweenerCore<Vector3, Path, PathOptions> t, float lookAhead, Vector3? forwardDirection = null, Vector3? up = null)
        {
            if (t != null) { t.plugOptions.hasLookAt = true; t.plugOptions.lookAhead = Math.Clamp(lookAhead, 0.0001f, 0.9999f); }
            return t;
        }
    }

    /// <summary>Shortcuts on engine objects; the object is the tween's target (DOKill / DOTween.Kill find it).</summary>
    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float f) { return a + (b - a) * f; }
        static float Lerp(float a, float b, float f) { return a + (b - a) * f; }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        { return DOTween.Add(Tweener.Value(target, () => target.color, c => target.color = c, endValue, duration, Tweener.Lerp, null)); }

        public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
        { return DOTween.Add(Tweener.Value(target, () => target.GetColor(property), c => target.SetColor(property, c), endValue, duration, Tweener.Lerp, null)); }

        public static int DOComplete(this Component target, bool withCallbacks = false) { return DOTween.Complete(target, withCallbacks); }
        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }

        /// <summary>snapping is not supported (always false in the scripts).</summary>
        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(Tweener.Value(target, () => target.localPosition.z, z => { Vector3 p = target.localPosition; p.z = z; target.localPosition = p; }, endValue, duration, Lerp, (a, b) => Math.Abs(b - a)));
        }

        /// <summary>Fast: each euler axis turns the short way (at most 180 degrees).</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // The mode argument is ignored, so every mode turns as Fast does, unlike DOTween,
            // where FastBeyond360 and the two Add modes can turn by the full change, past 180
            // degrees.
            Vector3 start = Vector3.zero, change = Vector3.zero;
            var t = new Tweener { target = target, duration = duration };
            t.startup = () =>
            {
                start = target.localEulerAngles;
                change = new Vector3(Short(endValue.x - start.x), Short(endValue.y - start.y), Short(endValue.z - start.z));
            };
            t.apply = (f, loop) => target.localEulerAngles = start + change * (loop + f);
            return DOTween.Add(t);
        }

        static float Short(float d)
        {
            d %= 360f;
            return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
        }

        /// <summary>
        /// Snapping is ignored, so the position always moves smoothly, unlike DOTween, where true
        /// rounds every value to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        { return DOTween.Add(Tweener.Value(target, () => target.position, p => target.position = p, endValue, duration, Lerp, Vector3.Distance)); }

        public static Tweener DOScale(this Transform target, float endValue, float duration) { return DOScale(target, new Vector3(endValue, endValue, endValue), duration); }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        { return DOTween.Add(Tweener.Value(target, () => target.localScale, s => target.localScale = s, endValue, duration, Lerp, Vector3.Distance)); }

        /// <summary>Moves the position along the waypoints, starting from the current position. resolution: samples per Catmull-Rom segment.</summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // The pathMode and gizmoColor arguments are ignored. In DOTween, pathMode changes how
            // SetLookAt orients the transform for 2D paths, and gizmoColor colours the path drawn
            // in the editor.
            var t = new TweenerCore<Vector3, Path, PathOptions> { target = target, duration = duration };
            Path p = null;
            t.startup = () =>
            {
                var wps = new System.Collections.Generic.List<Vector3> { target.position };
                wps.AddRange(path);
                if (t.plugOptions.closePath) wps.Add(target.position);
                p = new Path(pathType, wps.ToArray(), resolution);
            };
            t.length = () => p.length;
            t.apply = (f, loop) =>
            {
                PathOptions o = t.plugOptions;
                Vector3 pos = p.Point(f), now = target.position;
                if ((o.lockPositionAxis & AxisConstraint.X) != 0) pos.x = now.x;
                if ((o.lockPositionAxis & AxisConstraint.Y) != 0) pos.y = now.y;
                if ((o.lockPositionAxis & AxisConstraint.Z) != 0) pos.z = now.z;
                target.position = pos;
                if (!o.hasLookAt) return;
                Vector3 dir = p.Point(f + o.lookAhead) - pos;
                if (dir.magnitude < 1e-5f) return;
                const float deg = 180f / MathF.PI;
                Vector3 rot = new Vector3(-MathF.Atan2(dir.y, MathF.Sqrt(dir.x * dir.x + dir.z * dir.z)) * deg, MathF.Atan2(dir.x, dir.z) * deg, 0);
                Vector3 cur = target.eulerAngles;
                if ((o.lockRotationAxis & AxisConstraint.X) != 0) rot.x = cur.x;
                if ((o.lockRotationAxis & AxisConstraint.Y) != 0) rot.y = cur.y;
                if ((o.lockRotationAxis & AxisConstraint.Z) != 0) rot.z = cur.z;
                target.eulerAngles = rot;
            };
            return DOTween.Add(t);
        }
    }

    /// <summary>UI shortcuts; snapping is not supported (always false in the scripts).</summary>
    public static class DOTweenModuleUI
    {
        static Vector2 Lerp(Vector2 a, Vector2 b, float f) { return new Vector2(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f); }

        static Tweener Anchor(RectTransform target, DOGetter<float> get, DOSetter<float> set, float end, float duration)
        { return DOTween.Add(Tweener.Value(target, get, set, end, duration, (a, b, f) => a + (b - a) * f, (a, b) => Math.Abs(b - a))); }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        { return DOTween.Add(Tweener.Value(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, Lerp, Vector2.Distance)); }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        { return Anchor(target, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration); }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        { return Anchor(target, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration); }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        { return DOTween.Add(Tweener.Value(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, Lerp, Vector2.Distance)); }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        { return DOTween.Add(Tweener.Value(target, () => target.color, c => target.color = c, endValue, duration, Tweener.Lerp, null)); }

        /// <summary>Swings toward punch and back vibrato times, fading out; elasticity (0..1) scales the back swings. Ends where it started.</summary>
        public static Tweener DOPunchAnchorPos(this RectTransform target, Vector2 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
        {
            return Offset(target, duration, f =>
            {
                float s = MathF.Sin(f * vibrato * MathF.PI) * (1 - f);
                return punch * (s < 0 ? s * elasticity : s);
            });
        }

        /// <summary>Jumps between random offsets up to strength, about vibrato per second, each turned about 180 +- randomness degrees from the last; fadeOut shrinks them. Ends where it started.</summary>
        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength = 100, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            var shakes = new Vector2[n + 1];
            float angle = UnityEngine.Random.Range(0f, 360f);
            for (int i = 0; i < n; i++)
            {
                float len = fadeOut ? strength * (n - i) / n : strength;
                shakes[i + 1] = i == n - 1 ? Vector2.zero : new Vector2(MathF.Cos(angle * MathF.PI / 180f), MathF.Sin(angle * MathF.PI / 180f)) * len;
                angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
            }
            return Offset(target, duration, f =>
            {
                float x = Math.Clamp(f, 0, 1) * n;
                int i = Math.Min((int)x, n - 1);
                return Lerp(shakes[i], shakes[i + 1], x - i);
            });
        }

        /// <summary>A tween that sets anchoredPosition to its start plus offset(eased fraction).</summary>
        static Tweener Offset(RectTransform target, float duration, Func<float, Vector2> offset)
        {
            Vector2 start = Vector2.zero;
            var t = new Tweener { target = target, duration = duration };
            t.startup = () => start = target.anchoredPosition;
            t.apply = (f, loop) => target.anchoredPosition = start + offset(f);
            return DOTween.Add(t);
        }
    }
}
