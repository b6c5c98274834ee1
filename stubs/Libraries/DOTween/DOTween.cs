// Stands in for DOTween's static entry points (DG.Tweening.DOTween, DOVirtual) and its running list.
// Tweens play by themselves on the engine's frames, in scaled time (a delayed call in unscaled time
// by default). An exception thrown by a tween's value or callback is logged and kills that tween,
// as DOTween's safe mode does; a tween whose target was destroyed is killed silently.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using LibraryStandIns;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return TweenManager.Register(new Sequence());
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter,
            float endValue, float duration)
        {
            return TweenManager.Register(TweenManager.Float(getter, setter, endValue, duration));
        }

        /// <summary>Kills every tween working on the target (or holding one that does); returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int killed = 0;
            foreach (Tween tween in TweenManager.Running())
            {
                if (tween.active && tween.HasTarget(targetOrId))
                {
                    TweenManager.Kill(tween, complete);
                    killed++;
                }
            }

            return killed;
        }

        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            foreach (Tween tween in TweenManager.Running())
            {
                if (tween.active && tween.HasTarget(targetOrId) && (!alsoCheckIfIsPlaying || tween.playing))
                {
                    return true;
                }
            }

            return false;
        }
    }

    public static class DOVirtual
    {
        /// <summary>Calls back once the delay has passed (unscaled time unless told otherwise).</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var sequence = new Sequence { ignoreTimeScale = ignoreTimeScale, onComplete = callback };
            sequence.duration = Math.Max(0f, delay);
            return TweenManager.Register(sequence);
        }

        /// <summary>Tweens a float from one value to another, handing each value to the callback.</summary>
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float value = from;
            var tween = TweenManager.Float(() => value, v =>
            {
                value = v;
                onVirtualUpdate?.Invoke(v);
            }, to, duration);
            tween.ease = Ease.Linear;
            return TweenManager.Register(tween);
        }
    }

    internal static class TweenManager
    {
        private static readonly List<Tween> running = new List<Tween>();
        private static bool hooked;

        internal static T Register<T>(T tween) where T : Tween
        {
            if (!hooked)
            {
                hooked = true;
                LibraryRunner.WorldReset += running.Clear;
                LibraryRunner.AddUpdater(Update);
            }

            LibraryRunner.Ensure();
            running.Add(tween);
            return tween;
        }

        /// <summary>Moves a tween under a sequence, which plays it from then on.</summary>
        internal static void Adopt(Tween tween, Sequence sequence)
        {
            running.Remove(tween);
            tween.parent = sequence;
        }

        internal static Tween[] Running()
        {
            LibraryRunner.CheckWorld();
            return running.ToArray();
        }

        internal static void Kill(Tween tween, bool complete)
        {
            if (!tween.active)
            {
                return;
            }

            if (complete)
            {
                Guard(tween, tween.Complete);
            }

            tween.active = false;
            running.Remove(tween);
        }

        internal static TweenerCore<float, float, FloatOptions> Float(DOGetter<float> getter, DOSetter<float> setter,
            float endValue, float duration)
        {
            return new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration,
                (a, b, t) => a + (b - a) * t, (a, b) => a + b);
        }

        internal static TweenerCore<Vector3, Vector3, VectorOptions> Vector(object target, DOGetter<Vector3> getter,
            DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            var tween = new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration,
                (a, b, t) => a + (b - a) * t, (a, b) => a + b);
            tween.target = target;
            return tween;
        }

        /// <summary>Calls a tween callback; an exception is logged and goes no further.</summary>
        internal static void Invoke(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }

            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static void Update()
        {
            float delta = Time.deltaTime;
            float unscaledDelta = Time.unscaledDeltaTime;
            foreach (Tween tween in running.ToArray())
            {
                if (!tween.active || !tween.playing)
                {
                    continue;
                }

                if (tween.TargetDestroyed())
                {
                    Kill(tween, false);
                    continue;
                }

                tween.elapsed += tween.ignoreTimeScale ? unscaledDelta : delta;
                Guard(tween, () => tween.Goto(tween.elapsed));
                if (!tween.active)
                {
                    running.Remove(tween);
                }
            }
        }

        private static void Guard(Tween tween, Action step)
        {
            try
            {
                step();
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween stand-in: a tween failed and was killed: " + e);
                tween.active = false;
                running.Remove(tween);
            }
        }
    }
}
