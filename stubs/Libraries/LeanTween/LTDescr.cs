// Stands in for LeanTween's tween description (global LTDescr), its ease types (LeanTweenType) and
// its path type (LTSpline). A description sits in a slot of LeanTween's "tweens" array; its setters
// chain, and LeanTween plays it on the engine's frames.
using System;
using LibraryStandIns;
using UnityEngine;

/// <summary>
/// Holds only the ease types this stub plays; LeanTween's own LeanTweenType has more, such as
/// easeInQuad and easeInOutQuad.
/// </summary>
public enum LeanTweenType
{
    notUsed,
    linear,
    easeOutQuad,
    easeInCubic,
    easeInQuart,
    easeOutQuart,
    easeOutQuint,
    easeInBack,
    easeOutBack,
    animationCurve
}

public class LTDescr
{
    internal enum Kind
    {
        Scale,
        Move,
        MoveToTransform,
        MoveSpline,
        MoveLocal,
        MoveLocalY,
        Rotate,
        Value,
        ValueColor,
        AlphaCanvas
    }

    /// <summary>True while the slot holds a running tween.</summary>
    public bool toggle;
    public Transform trans;
    public RectTransform rectTransform;

    internal int slot;
    internal int counter;
    internal GameObject gameObject;
    internal Kind kind;
    internal float time;
    internal float delay;
    internal float passed;
    internal bool hasStarted;
    internal bool fromSet;
    internal Vector3 from;
    internal Vector3 to;
    internal Color fromColor;
    internal Color toColor;
    internal LeanTweenType tweenType;
    internal AnimationCurve curve;
    internal Transform toTransform;
    internal LTSpline spline;
    internal CanvasGroup canvasGroup;
    internal Action onComplete;
    internal Action<float> onUpdateFloat;
    internal Action<Color> onUpdateColor;

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        tweenType = easeType;
        return this;
    }

    public LTDescr setEase(AnimationCurve easeCurve)
    {
        curve = easeCurve;
        tweenType = easeCurve != null ? LeanTweenType.animationCurve : LeanTweenType.linear;
        return this;
    }

    public LTDescr setEaseOutBack()
    {
        return setEase(LeanTweenType.easeOutBack);
    }

    /// <summary>Starts the tween from this value rather than from where the object is.</summary>
    public LTDescr setFrom(Vector3 from)
    {
        this.from = from;
        fromSet = true;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    /// <summary>
    /// Only the Color overload of setOnUpdate is here; LeanTween's LTDescr also has one that takes
    /// an Action&lt;float&gt;.
    /// </summary>
    public LTDescr setOnUpdate(Action<Color> onUpdate)
    {
        onUpdateColor = onUpdate;
        return this;
    }

    /// <summary>Clears the description for a new tween in the same slot.</summary>
    internal void Reset(int newCounter, Kind newKind, GameObject target, float duration)
    {
        counter = newCounter;
        kind = newKind;
        gameObject = target;
        trans = target != null ? target.transform : null;
        rectTransform = trans as RectTransform;
        time = duration;
        delay = 0f;
        passed = 0f;
        hasStarted = false;
        fromSet = false;
        from = Vector3.zero;
        to = Vector3.zero;
        fromColor = default(Color);
        toColor = default(Color);
        tweenType = LeanTweenType.linear;
        curve = null;
        toTransform = null;
        spline = null;
        canvasGroup = null;
        onComplete = null;
        onUpdateFloat = null;
        onUpdateColor = null;
        toggle = true;
    }

    /// <summary>Takes the start value from the object unless setFrom gave one.</summary>
    internal void Begin()
    {
        hasStarted = true;
        if (fromSet)
        {
            return;
        }

        switch (kind)
        {
            case Kind.Scale:
                from = trans.localScale;
                break;
            case Kind.Move:
            case Kind.MoveToTransform:
            case Kind.MoveSpline:
                from = trans.position;
                break;
            case Kind.MoveLocal:
                from = trans.localPosition;
                break;
            case Kind.MoveLocalY:
                from = new Vector3(trans.localPosition.y, 0f, 0f);
                break;
            case Kind.Rotate:
                from = trans.eulerAngles;
                break;
            case Kind.AlphaCanvas:
                from = new Vector3(canvasGroup.alpha, 0f, 0f);
                break;
        }
    }

    /// <summary>Puts the object at the given point of the tween (0 to 1, before easing).</summary>
    internal void Apply(float ratio)
    {
        float e = Ease(ratio);
        switch (kind)
        {
            case Kind.Scale:
                trans.localScale = from + (to - from) * e;
                break;
            case Kind.Move:
                trans.position = from + (to - from) * e;
                break;
            case Kind.MoveToTransform:
                trans.position = from + (toTransform.position - from) * e;
                break;
            case Kind.MoveSpline:
                trans.position = spline.Point(e);
                break;
            case Kind.MoveLocal:
                trans.localPosition = from + (to - from) * e;
                break;
            case Kind.MoveLocalY:
                Vector3 p = trans.localPosition;
                trans.localPosition = new Vector3(p.x, from.x + (to.x - from.x) * e, p.z);
                break;
            case Kind.Rotate:
                trans.eulerAngles = new Vector3(
                    from.x + Mathf.DeltaAngle(from.x, to.x) * e,
                    from.y + Mathf.DeltaAngle(from.y, to.y) * e,
                    from.z + Mathf.DeltaAngle(from.z, to.z) * e);
                break;
            case Kind.Value:
                onUpdateFloat?.Invoke(from.x + (to.x - from.x) * e);
                break;
            case Kind.ValueColor:
                onUpdateColor?.Invoke(Color.LerpUnclamped(fromColor, toColor, e));
                break;
            case Kind.AlphaCanvas:
                canvasGroup.alpha = from.x + (to.x - from.x) * e;
                break;
        }
    }

    /// <summary>True when what the tween writes to is gone (a destroyed object).</summary>
    internal bool TargetLost()
    {
        switch (kind)
        {
            case Kind.Value:
            case Kind.ValueColor:
                return false;
            case Kind.AlphaCanvas:
                return canvasGroup == null;
            case Kind.MoveToTransform:
                return trans == null || toTransform == null;
            default:
                return trans == null;
        }
    }

    private float Ease(float t)
    {
        switch (tweenType)
        {
            case LeanTweenType.easeOutQuad:
                return Easing.OutQuad(t);
            case LeanTweenType.easeInCubic:
                return Easing.InCubic(t);
            case LeanTweenType.easeInQuart:
                return Easing.InQuart(t);
            case LeanTweenType.easeOutQuart:
                return Easing.OutQuart(t);
            case LeanTweenType.easeOutQuint:
                return Easing.OutQuint(t);
            case LeanTweenType.easeInBack:
                return Easing.InBack(t);
            case LeanTweenType.easeOutBack:
                return Easing.OutBack(t);
            case LeanTweenType.animationCurve:
                return curve != null ? curve.Evaluate(t) : t;
            default:
                return t;
        }
    }
}

/// <summary>A smooth path through points; the first and the last point only shape its ends.</summary>
public class LTSpline
{
    private readonly Vector3[] pts;

    public LTSpline(params Vector3[] pts)
    {
        this.pts = pts ?? new Vector3[0];
    }

    /// <summary>The point at the given part of the path (0 at its start, 1 at its end).</summary>
    internal Vector3 Point(float ratio)
    {
        if (pts.Length == 0)
        {
            return Vector3.zero;
        }

        if (pts.Length < 4)
        {
            return pts[0] + (pts[pts.Length - 1] - pts[0]) * ratio;
        }

        // The ratio is split evenly across the segments, so the speed changes with each segment's
        // length; LeanTween's LTSpline by default spaces the ratio by distance along the path, for
        // an even speed.
        int segments = pts.Length - 3;
        float r = Mathf.Clamp01(ratio) * segments;
        int i = Math.Min((int)r, segments - 1);
        float u = r - i;
        Vector3 p0 = pts[i];
        Vector3 p1 = pts[i + 1];
        Vector3 p2 = pts[i + 2];
        Vector3 p3 = pts[i + 3];
        return 0.5f * (2f * p1
            + (p2 - p0) * u
            + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u)
            + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
    }
}
