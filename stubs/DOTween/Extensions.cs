// Stand-in for DOTween's static API and extension classes (own tween engine; not DOTween's code).
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var s = new Sequence { duration = Math.Max(0, delay), onStep = callback, independent = ignoreTimeScale };
            return s;
        }

        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate) =>
            Make.F(null, () => from, v => onVirtualUpdate(v), to, duration);

        public static Tweener Color(Color from, Color to, float duration, TweenCallback<Color> onVirtualUpdate) =>
            Make.C(null, () => from, v => onVirtualUpdate(v), to, duration);
    }

    // Typed constructors: value interpolation (unclamped, for Back eases) and addition (for SetRelative).
    static class Make
    {
        internal static TweenerCore<float, float, FloatOptions> F(Object tg, Func<float> g, Action<float> s, float end, float d) =>
            new TweenerCore<float, float, FloatOptions>(tg, g, s, end, d, (a, b, t) => a + (b - a) * t, (a, b) => a + b);

        internal static TweenerCore<Vector2, Vector2, VectorOptions> V2(Object tg, Func<Vector2> g, Action<Vector2> s, Vector2 end, float d) =>
            new TweenerCore<Vector2, Vector2, VectorOptions>(tg, g, s, end, d, L2, (a, b) => new Vector2(a.x + b.x, a.y + b.y));

        internal static TweenerCore<Vector3, Vector3, TO> V3<TO>(Object tg, Func<Vector3> g, Action<Vector3> s, Vector3 end, float d) =>
            new TweenerCore<Vector3, Vector3, TO>(tg, g, s, end, d, L3, (a, b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z));

        internal static TweenerCore<Color, Color, ColorOptions> C(Object tg, Func<Color> g, Action<Color> s, Color end, float d) =>
            new TweenerCore<Color, Color, ColorOptions>(tg, g, s, end, d,
                (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t),
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a));

        static Vector2 L2(Vector2 a, Vector2 b, float t) => new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        static Vector3 L3(Vector3 a, Vector3 b, float t) => new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);

        internal static TweenerCore<Vector3, Vector3, QuaternionOptions> Rotate(Transform tr, bool local, Vector3 end, float d, RotateMode mode)
        {
            var tw = V3<QuaternionOptions>(tr, () => local ? tr.localEulerAngles : tr.eulerAngles,
                v => { if (local) tr.localEulerAngles = v; else tr.eulerAngles = v; }, end, d);
            // RotateMode.LocalAxisAdd here only adds the end value to the current Euler angles, as
            // SetRelative does, while DOTween rotates around the transform's local axes.
            if (mode == RotateMode.LocalAxisAdd) tw.relative = true;
            else
                tw.fix = (a, b) => new Vector3(a.x + Delta(a.x, b.x), a.y + Delta(a.y, b.y), a.z + Delta(a.z, b.z));
            return tw;
        }

        static float Delta(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d <= -180f) d += 360f;
            return d;
        }

        // An offset tween that starts and ends at the start value: the curve maps progress 0..1 to an offset.
        internal static Tweener Offset3(Object tg, Func<Vector3> g, Action<Vector3> s, float d, Func<float, Vector3> curve)
        {
            var tw = new TweenerCore<Vector3, Vector3, VectorOptions>(tg, g, s, default, d,
                (a, b, t) => { var o = curve(t); return new Vector3(a.x + o.x, a.y + o.y, a.z + o.z); }, null);
            tw.ease = Ease.Linear;
            return tw;
        }

        internal static Tweener Offset2(Object tg, Func<Vector2> g, Action<Vector2> s, float d, Func<float, Vector3> curve)
        {
            var tw = new TweenerCore<Vector2, Vector2, VectorOptions>(tg, g, s, default, d,
                (a, b, t) => { var o = curve(t); return new Vector2(a.x + o.x, a.y + o.y); }, null);
            tw.ease = Ease.Linear;
            return tw;
        }

        /// <summary>
        /// The seed is fixed, so Full-mode shakes repeat the same offsets on every run, while
        /// DOTween draws them from Unity's random generator.
        /// </summary>
        static readonly System.Random rng = new System.Random(1234);

        internal static Func<float, Vector3> Shake(float d, Vector3 strength, int vibrato, bool fadeOut, ShakeRandomnessMode mode)
        {
            int n = Math.Max(2, (int)(vibrato * Math.Max(d, 0.1f)));
            var pts = new Vector3[n + 1];
            for (int k = 1; k < n; k++)
            {
                float fade = fadeOut ? (n - k) / (float)n : 1f, sign = k % 2 == 1 ? 1f : -1f;
                Func<float> r = () => mode == ShakeRandomnessMode.Harmonic ? sign : (float)(rng.NextDouble() * 2 - 1);
                pts[k] = new Vector3(strength.x * r() * fade, strength.y * r() * fade, strength.z * r() * fade);
            }
            return t =>
            {
                float x = Math.Clamp(t, 0f, 1f) * n;
                int k = Math.Min((int)x, n - 1);
                float f = x - k;
                Vector3 a = pts[k], b = pts[k + 1];
                return new Vector3(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f, a.z + (b.z - a.z) * f);
            };
        }
    }

    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration) =>
            Make.V3<VectorOptions>(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration) =>
            DOScale(target, new Vector3(endValue, endValue, endValue), duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration) =>
            Make.V3<VectorOptions>(target, () => target.localScale, v => { var c = target.localScale; c.x = v.x; target.localScale = c; }, new Vector3(endValue, 0, 0), duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration) =>
            Make.V3<VectorOptions>(target, () => target.localScale, v => { var c = target.localScale; c.y = v.y; target.localScale = c; }, new Vector3(0, endValue, 0), duration);

        /// <summary>
        /// The snapping argument is ignored here, and in every shortcut below that takes it;
        /// DOTween rounds each value to whole numbers when snapping is true.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Make.V3<VectorOptions>(target, () => target.position, v => target.position = v, endValue, duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Make.V3<VectorOptions>(target, () => target.position, v => { var c = target.position; c.x = v.x; target.position = c; }, new Vector3(endValue, 0, 0), duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Make.V3<VectorOptions>(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            Make.V3<VectorOptions>(target, () => target.localPosition, v => { var c = target.localPosition; c.y = v.y; target.localPosition = c; }, new Vector3(0, endValue, 0), duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false) =>
            Make.V3<VectorOptions>(target, () => target.localPosition, v => { var c = target.localPosition; c.z = v.z; target.localPosition = c; }, new Vector3(0, 0, endValue), duration);

        public static TweenerCore<Vector3, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Make.Rotate(target, false, endValue, duration, mode);

        public static TweenerCore<Vector3, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Make.Rotate(target, true, endValue, duration, mode);

        /// <summary>
        /// The randomness argument is ignored: each shake point gets an independent random or
        /// alternating-sign offset per axis, while DOTween uses randomness to limit how far the
        /// direction may turn between points.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90,
            bool snapping = false, bool fadeOut = true, ShakeRandomnessMode randomnessMode = ShakeRandomnessMode.Full) =>
            Make.Offset3(target, () => target.localPosition, v => target.localPosition = v, duration, Make.Shake(duration, strength, vibrato, fadeOut, randomnessMode));

        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90,
            bool fadeOut = true, ShakeRandomnessMode randomnessMode = ShakeRandomnessMode.Full) =>
            Make.Offset3(target, () => target.localScale, v => target.localScale = v, duration,
                Make.Shake(duration, new Vector3(strength, strength, strength), vibrato, fadeOut, randomnessMode));

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            Make.Offset3(target, () => target.localEulerAngles, v => target.localEulerAngles = v, duration, t =>
            {
                float w = (float)Math.Sin(t * Math.PI * Math.Max(1, vibrato)) * (1 - t);
                if (w < 0) w *= elasticity;
                return new Vector3(punch.x * w, punch.y * w, punch.z * w);
            });
    }

    public static class DOTweenModuleUI
    {
        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration) =>
            Make.F(target, () => target.alpha, v => target.alpha = v, endValue, duration);

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration) =>
            Make.C(target, () => target.color, v => { var c = target.color; c.a = v.a; target.color = c; }, new Color(0, 0, 0, endValue), duration);

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration) =>
            Make.C(target, () => target.color, v => target.color = v, endValue, duration);

        /// <summary>
        /// Snapping is ignored here too, while DOTween rounds the anchored position to whole
        /// numbers when it is true.
        /// </summary>
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            Make.V2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            Make.V2(target, () => target.anchoredPosition, v => { var c = target.anchoredPosition; c.x = v.x; target.anchoredPosition = c; }, new Vector2(endValue, 0), duration);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            Make.V2(target, () => target.anchoredPosition, v => { var c = target.anchoredPosition; c.y = v.y; target.anchoredPosition = c; }, new Vector2(0, endValue), duration);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            Make.V2(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration);

        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength = 100, int vibrato = 10, float randomness = 90,
            bool snapping = false, bool fadeOut = true, ShakeRandomnessMode randomnessMode = ShakeRandomnessMode.Full) =>
            Make.Offset2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, duration,
                Make.Shake(duration, new Vector3(strength, strength, 0), vibrato, fadeOut, randomnessMode));

        public static Tweener DONormalizedPos(this ScrollRect target, Vector2 endValue, float duration, bool snapping = false) =>
            Make.V2(target, () => target.normalizedPosition, v => target.normalizedPosition = v, endValue, duration);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null) t.independent = isIndependentUpdate;
            return t;
        }

        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween =>
            t.SetUpdate(isIndependentUpdate);

        public static T SetEase<T>(this T t, Ease ease, float overshoot = 1.70158f) where T : Tween
        {
            if (t != null) { t.ease = ease; t.overshoot = overshoot; }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t != null && !t.started && t.parent == null) { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; }
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (t != null && !t.started) t.relative = isRelative;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s?.Add(s.duration, t);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s?.Add(s.lastInsert, t);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            s?.Add(atPosition, t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s != null) s.duration += Math.Max(0, interval);
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) => t?.DoKill(complete);

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active) t.playing = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active) t.playing = false;
            return t;
        }

        public static bool IsActive(this Tween t) => t != null && t.active;
    }
}
