// Stands in for DOTween's tween types (DG.Tweening.Tween, Tweener, Sequence and
// DG.Tweening.Core.TweenerCore). A tween plays on the engine's frames: after its delay it calls OnStart
// and takes its start value, moves the value along its ease for its duration and loops, then sets
// the end value, calls OnComplete and is gone. A Sequence plays its parts and callbacks on one
// timeline, once (the game loops no sequence, so a sequence's own loops are not played).
using System;
using System.Collections.Generic;
using LibraryStandIns;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void TweenCallback<in T>(T value);

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease
    {
        Linear,
        OutQuad,
        OutSine,
        OutExpo,
        OutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public abstract class Tween
    {
        internal object target;
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool isRelative;
        internal bool ignoreTimeScale;
        internal TweenCallback onStart;
        internal TweenCallback onComplete;
        internal Sequence parent;
        internal bool active = true;
        internal bool playing = true;
        internal bool started;
        internal bool completed;
        internal float elapsed;

        /// <summary>Delay plus every loop; infinite when the loops are.</summary>
        internal virtual float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; }
        }

        /// <summary>Puts the tween at the given time (its delay included) and fires what it passes.</summary>
        internal virtual void Goto(float time)
        {
            if (!active || completed || time < delay)
            {
                return;
            }

            if (!StartIfNeeded())
            {
                return;
            }

            float t = time - delay;
            int loop;
            float p;
            bool done = false;
            if (duration <= 0f)
            {
                loop = loops < 0 ? 0 : loops - 1;
                p = 1f;
                done = loops >= 0;
            }
            else
            {
                loop = (int)(t / duration);
                p = (t - loop * duration) / duration;
                if (loops >= 0 && loop >= loops)
                {
                    loop = loops - 1;
                    p = 1f;
                    done = true;
                }
            }

            bool backwards = loopType == LoopType.Yoyo && loop % 2 == 1;
            float eased = Evaluate(backwards ? 1f - p : p);
            Apply(eased, loopType == LoopType.Incremental ? loop : 0, done && !backwards);

            if (done)
            {
                completed = true;
                TweenManager.Invoke(onComplete);
                if (parent == null)
                {
                    active = false;
                }
            }
        }

        /// <summary>Starts the tween once: calls OnStart, then takes its start values. False if it was killed.</summary>
        internal bool StartIfNeeded()
        {
            if (!started)
            {
                started = true;
                TweenManager.Invoke(onStart);
                if (active)
                {
                    Startup();
                }
            }

            return active;
        }

        /// <summary>Jumps to the end (when it has one) and calls OnComplete.</summary>
        internal void Complete()
        {
            if (!active || completed)
            {
                return;
            }

            if (!float.IsInfinity(FullDuration))
            {
                Goto(FullDuration);
            }
        }

        /// <summary>True if this tween, or a tween inside it, works on the target.</summary>
        internal virtual bool HasTarget(object someTarget)
        {
            return target != null && Equals(target, someTarget);
        }

        /// <summary>True if the tween's target is a Unity object that has been destroyed.</summary>
        internal bool TargetDestroyed()
        {
            var unityObject = target as UnityEngine.Object;
            return !ReferenceEquals(unityObject, null) && unityObject == null;
        }

        internal virtual void Startup()
        {
        }

        /// <param name="eased">The eased position within one loop.</param>
        /// <param name="loop">The number of whole loops to add (incremental loops only).</param>
        /// <param name="atEnd">True when the tween ends on its end value.</param>
        internal virtual void Apply(float eased, int loop, bool atEnd)
        {
        }

        private float Evaluate(float p)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return Easing.Linear(p);
                case Ease.OutSine:
                    return Easing.OutSine(p);
                case Ease.OutExpo:
                    return Easing.OutExpo(p);
                case Ease.OutBack:
                    return Easing.OutBack(p);
                default:
                    return Easing.OutQuad(p);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        /// <summary>Makes the tween run from the given value (or current + value) to the current one.</summary>
        internal virtual void SetFrom(bool relative)
        {
        }
    }

    public sealed class Sequence : Tween
    {
        private sealed class Part
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        private readonly List<Part> parts = new List<Part>();
        private float appendAt;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal override float FullDuration
        {
            get { return delay + duration; }
        }

        internal void Add(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                TweenManager.Adopt(tween, this);
                duration = Math.Max(duration, at + tween.FullDuration);
            }

            parts.Add(new Part { at = at, tween = tween, callback = callback });
            appendAt = Math.Max(appendAt, at + (tween != null ? tween.FullDuration : 0f));
        }

        internal float AppendPosition
        {
            get { return appendAt; }
        }

        internal override bool HasTarget(object someTarget)
        {
            if (base.HasTarget(someTarget))
            {
                return true;
            }

            foreach (Part part in parts)
            {
                if (part.tween != null && part.tween.HasTarget(someTarget))
                {
                    return true;
                }
            }

            return false;
        }

        internal override void Goto(float time)
        {
            if (!active || completed || time < delay)
            {
                return;
            }

            if (!StartIfNeeded())
            {
                return;
            }

            float t = time - delay;
            foreach (Part part in parts.ToArray())
            {
                if (!active)
                {
                    return;
                }

                if (t < part.at)
                {
                    continue;
                }

                if (part.tween == null)
                {
                    if (!part.fired)
                    {
                        part.fired = true;
                        TweenManager.Invoke(part.callback);
                    }
                }
                else if (!part.tween.TargetDestroyed())
                {
                    part.tween.Goto(t - part.at);
                }
            }

            if (active && t >= duration)
            {
                completed = true;
                TweenManager.Invoke(onComplete);
                if (parent == null)
                {
                    active = false;
                }
            }
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions
    {
    }

    public struct VectorOptions
    {
    }
}

namespace DG.Tweening.Core
{
    /// <summary>A tween of one value read and written through a getter and a setter.</summary>
    public sealed class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        private readonly DOGetter<T1> getter;
        private readonly DOSetter<T1> setter;
        private readonly Func<T1, T1, float, T1> lerp;
        private readonly Func<T1, T1, T1> add;
        private T1 startValue;
        private T1 endValue;
        private bool fromSet;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T1 endValue, float duration,
            Func<T1, T1, float, T1> lerp, Func<T1, T1, T1> add)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
            this.add = add;
        }

        internal override void SetFrom(bool relative)
        {
            T1 current = getter();
            startValue = relative ? add(current, endValue) : endValue;
            endValue = current;
            fromSet = true;
            setter(startValue);
        }

        internal override void Startup()
        {
            if (fromSet)
            {
                return;
            }

            startValue = getter();
            if (isRelative)
            {
                endValue = add(startValue, endValue);
            }
        }

        internal override void Apply(float eased, int loop, bool atEnd)
        {
            setter(atEnd && loop == 0 ? endValue : lerp(startValue, endValue, eased + loop));
        }
    }
}
