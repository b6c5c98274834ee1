// Stands in for DOTween's extension methods: the settings chain (DG.Tweening.TweenSettingsExtensions),
// control (TweenExtensions) and the Transform shortcuts (ShortcutExtensions). A shortcut tween has
// the transform as its target, so DOTween.Kill(transform) and DOKill find it.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (!t.started)
            {
                t.delay = Math.Max(0f, delay);
            }

            return t;
        }

        /// <summary>Loops -1 means forever; 0 is played as 1.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (!t.started)
            {
                t.loops = loops == 0 ? 1 : (loops < 0 ? -1 : loops);
                t.loopType = loopType;
            }

            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween
        {
            return t.SetRelative(true);
        }

        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween
        {
            if (!t.started)
            {
                t.isRelative = isRelative;
            }

            return t;
        }

        /// <summary>Plays from the given value to the current one; the target jumps to the given value now.</summary>
        public static T From<T>(this T t) where T : Tweener
        {
            return t.From(false);
        }

        public static T From<T>(this T t, bool isRelative) where T : Tweener
        {
            if (!t.started)
            {
                t.SetFrom(isRelative);
            }

            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(s.AppendPosition, t, null);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            s.Add(Math.Max(0f, atPosition), t, null);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Add(s.AppendPosition, null, callback);
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null)
            {
                TweenManager.Kill(t, complete);
            }
        }

        public static T Play<T>(this T t) where T : Tween
        {
            t.playing = true;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue,
            float duration)
        {
            return TweenManager.Register(TweenManager.Vector(target, () => target.localScale,
                v => target.localScale = v, endValue, duration));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue,
            float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target,
            Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenManager.Register(TweenManager.Vector(target, () => target.localPosition,
                v => target.localPosition = Snap(v, snapping), endValue, duration));
        }

        public static TweenerCore<float, float, FloatOptions> DOLocalMoveZ(this Transform target, float endValue,
            float duration, bool snapping = false)
        {
            var tween = TweenManager.Float(() => target.localPosition.z, z =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(p.x, p.y, snapping ? MathF.Round(z) : z);
            }, endValue, duration);
            tween.target = target;
            return TweenManager.Register(tween);
        }

        public static TweenerCore<float, float, FloatOptions> DOMoveY(this Transform target, float endValue,
            float duration, bool snapping = false)
        {
            var tween = TweenManager.Float(() => target.position.y, y =>
            {
                Vector3 p = target.position;
                target.position = new Vector3(p.x, snapping ? MathF.Round(y) : y, p.z);
            }, endValue, duration);
            tween.target = target;
            return TweenManager.Register(tween);
        }

        /// <summary>Turns to the given euler angles (world space) the short way round each axis.</summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DORotate(this Transform target, Vector3 endValue,
            float duration)
        {
            // Takes no RotateMode argument, unlike DOTween, whose DORotate has an optional mode
            // that defaults to RotateMode.Fast; this stub always turns each axis the short way, as
            // Fast does.
            var tween = new TweenerCore<Vector3, Vector3, VectorOptions>(() => target.eulerAngles,
                v => target.eulerAngles = v, endValue, duration,
                (a, b, t) => new Vector3(
                    a.x + Mathf.DeltaAngle(a.x, b.x) * t,
                    a.y + Mathf.DeltaAngle(a.y, b.y) * t,
                    a.z + Mathf.DeltaAngle(a.z, b.z) * t),
                (a, b) => a + b);
            tween.target = target;
            return TweenManager.Register(tween);
        }

        /// <summary>Swings the local scale by the punch and back to where it was.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10,
            float elasticity = 1f)
        {
            int swings = Math.Max(1, vibrato);
            float decay = Mathf.Clamp01(elasticity);
            return TweenManager.Register(new OffsetTweener(target, () => target.localScale,
                v => target.localScale = v, duration,
                p => punch * (MathF.Sin(p * MathF.PI * swings) * (swings > 1 ? 1f - p * decay : 1f))));
        }

        /// <summary>Shakes the local rotation by up to the strength on each axis, fading out, and settles back.</summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength,
            int vibrato = 10)
        {
            // The vibrato argument is ignored here, and there are no randomness or fadeOut
            // parameters, unlike DOTween, where vibrato sets how many shakes happen; this stub
            // draws a new random offset on every update and always fades it out.
            var random = new System.Random();
            return TweenManager.Register(new OffsetTweener(target, () => target.localEulerAngles,
                v => target.localEulerAngles = v, duration,
                p => new Vector3(
                    strength.x * (float)(random.NextDouble() * 2 - 1),
                    strength.y * (float)(random.NextDouble() * 2 - 1),
                    strength.z * (float)(random.NextDouble() * 2 - 1)) * (1f - p)) { ease = Ease.Linear });
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        private static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v;
        }
    }

    /// <summary>A tween that moves a value around where it stood when it started and puts it back at the end.</summary>
    internal sealed class OffsetTweener : Tweener
    {
        private readonly DOGetter<Vector3> getter;
        private readonly DOSetter<Vector3> setter;
        private readonly Func<float, Vector3> offset;
        private Vector3 origin;

        internal OffsetTweener(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration,
            Func<float, Vector3> offset)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.duration = duration;
            this.offset = offset;
        }

        internal override void Startup()
        {
            origin = getter();
        }

        internal override void Apply(float eased, int loop, bool atEnd)
        {
            setter(atEnd || eased >= 1f ? origin : origin + offset(eased));
        }
    }
}
