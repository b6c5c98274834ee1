// Stands in for LeanTween (global LeanTween). Tweens live in the slots of the private static array
// "tweens" (read by reflection by the game's LeanTweenSetup), up to maxSimulataneousTweens; maxSearch
// is the highest slot in use. They play on the engine's frames in scaled time: after the delay the
// start value is taken, the object moves along the ease, and at the end it has the end value and
// the OnComplete callback runs. cancel stops without completing. A tween whose object was
// destroyed is dropped silently; an exception in a callback is logged.
using System;
using LibraryStandIns;
using UnityEngine;

public static class LeanTween
{
    private const int DefaultMaxTweens = 400;

    private static LTDescr[] tweens;
    private static int counter;
    private static bool hooked;

    public static int maxSearch { get; private set; } = -1;

    public static int tweensRunning { get; private set; }

    public static int maxSimulataneousTweens { get; private set; } = DefaultMaxTweens;

    /// <summary>Makes the slots; only the first call counts.</summary>
    public static void init(int maxSimultaneousTweens)
    {
        if (tweens != null)
        {
            return;
        }

        maxSimulataneousTweens = Math.Max(1, maxSimultaneousTweens);
        tweens = new LTDescr[maxSimulataneousTweens];
        for (int i = 0; i < tweens.Length; i++)
        {
            tweens[i] = new LTDescr { slot = i };
        }

        maxSearch = -1;
        tweensRunning = 0;
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        LTDescr d = Add(gameObject, LTDescr.Kind.Scale, time);
        d.to = to;
        return d;
    }

    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
    {
        return scale(rectTrans.gameObject, to, time);
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        LTDescr d = Add(gameObject, LTDescr.Kind.Move, time);
        d.to = to;
        return d;
    }

    /// <summary>Moves to where the transform is, following it if it moves meanwhile.</summary>
    public static LTDescr move(GameObject gameObject, Transform to, float time)
    {
        LTDescr d = Add(gameObject, LTDescr.Kind.MoveToTransform, time);
        d.toTransform = to;
        return d;
    }

    public static LTDescr move(GameObject gameObject, LTSpline to, float time)
    {
        LTDescr d = Add(gameObject, LTDescr.Kind.MoveSpline, time);
        d.spline = to;
        return d;
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        LTDescr d = Add(gameObject, LTDescr.Kind.MoveLocal, time);
        d.to = to;
        return d;
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        LTDescr d = Add(gameObject, LTDescr.Kind.MoveLocalY, time);
        d.to = new Vector3(to, 0f, 0f);
        return d;
    }

    /// <summary>Turns to the given euler angles (world space) the short way round each axis.</summary>
    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        LTDescr d = Add(gameObject, LTDescr.Kind.Rotate, time);
        d.to = to;
        return d;
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        LTDescr d = Add(gameObject, LTDescr.Kind.Value, time);
        d.onUpdateFloat = callOnUpdate;
        d.from = new Vector3(from, 0f, 0f);
        d.to = new Vector3(to, 0f, 0f);
        d.fromSet = true;
        return d;
    }

    /// <summary>Tweens a colour; setOnUpdate receives each value.</summary>
    public static LTDescr value(GameObject gameObject, Color from, Color to, float time)
    {
        LTDescr d = Add(gameObject, LTDescr.Kind.ValueColor, time);
        d.fromColor = from;
        d.toColor = to;
        d.fromSet = true;
        return d;
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        LTDescr d = Add(canvasGroup.gameObject, LTDescr.Kind.AlphaCanvas, time);
        d.canvasGroup = canvasGroup;
        d.to = new Vector3(to, 0f, 0f);
        return d;
    }

    /// <summary>True if a tween runs on the object (on any object when it is null).</summary>
    public static bool isTweening(GameObject gameObject)
    {
        LibraryRunner.CheckWorld();
        for (int i = 0; i <= maxSearch; i++)
        {
            LTDescr d = tweens[i];
            if (d.toggle && (ReferenceEquals(gameObject, null) || ReferenceEquals(d.gameObject, gameObject)))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>Stops every tween on the object, without completing them.</summary>
    public static void cancel(GameObject gameObject)
    {
        for (int i = 0; i <= maxSearch; i++)
        {
            if (tweens[i].toggle && ReferenceEquals(tweens[i].gameObject, gameObject))
            {
                Remove(i);
            }
        }
    }

    /// <summary>Stops the tween with this id (its slot, and how many tweens that slot held before it), if it still runs.</summary>
    public static void cancel(int uniqueId)
    {
        int slot = uniqueId & 0xFFFF;
        int count = uniqueId >> 16;
        if (tweens != null && slot <= maxSearch && tweens[slot].toggle && tweens[slot].counter == count)
        {
            Remove(slot);
        }
    }

    public static void cancelAll()
    {
        for (int i = 0; i <= maxSearch; i++)
        {
            if (tweens[i].toggle)
            {
                Remove(i);
            }
        }
    }

    private static LTDescr Add(GameObject gameObject, LTDescr.Kind kind, float time)
    {
        if (!hooked)
        {
            hooked = true;
            LibraryRunner.WorldReset += cancelAll;
            LibraryRunner.AddUpdater(Update);
        }

        LibraryRunner.Ensure();
        init(DefaultMaxTweens);

        int slot = Array.FindIndex(tweens, d => !d.toggle);
        if (slot < 0)
        {
            throw new InvalidOperationException(
                "LeanTween: more than " + maxSimulataneousTweens + " tweens at once; raise it with LeanTween.init.");
        }

        counter = (counter + 1) & 0x7FFF;
        LTDescr descr = tweens[slot];
        descr.Reset(counter, kind, gameObject, time);
        tweensRunning++;
        maxSearch = Math.Max(maxSearch, slot);
        return descr;
    }

    private static void Remove(int slot)
    {
        tweens[slot].toggle = false;
        tweensRunning--;
        while (maxSearch >= 0 && !tweens[maxSearch].toggle)
        {
            maxSearch--;
        }
    }

    private static void Update()
    {
        float delta = Time.deltaTime;
        for (int i = 0; i <= maxSearch; i++)
        {
            LTDescr d = tweens[i];
            if (!d.toggle)
            {
                continue;
            }

            if (d.TargetLost())
            {
                Remove(i);
                continue;
            }

            d.passed += delta;
            if (d.passed < d.delay)
            {
                continue;
            }

            float ratio = d.time <= 0f ? 1f : Mathf.Clamp01((d.passed - d.delay) / d.time);
            Action onComplete = d.onComplete;
            int running = d.counter;
            try
            {
                if (!d.hasStarted)
                {
                    d.Begin();
                }

                d.Apply(ratio);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                ratio = 1f;
                onComplete = null;
            }

            // An update callback may have cancelled this tween, or even started another in its slot.
            if (ratio >= 1f && d.toggle && d.counter == running)
            {
                Remove(i);
                Complete(onComplete);
            }
        }
    }

    private static void Complete(Action onComplete)
    {
        if (onComplete == null)
        {
            return;
        }

        try
        {
            onComplete();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }
}
