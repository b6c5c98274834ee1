// Stands in for no library by itself: the easing curves shared by the DOTween and LeanTween
// stand-ins (the standard Penner equations, t from 0 to 1).
using System;

namespace LibraryStandIns
{
    /// <summary>
    /// Maps linear progress t to eased progress; OutExpo returns exactly 1 from t = 1, where 1 −
    /// 2^(−10t) falls short, and the back curves leave the 0–1 range.
    /// </summary>
    internal static class Easing
    {
        private const float BackOvershoot = 1.70158f;

        internal static float Linear(float t)
        {
            return t;
        }

        internal static float OutQuad(float t)
        {
            return 1f - (1f - t) * (1f - t);
        }

        internal static float InCubic(float t)
        {
            return t * t * t;
        }

        internal static float InQuart(float t)
        {
            return t * t * t * t;
        }

        internal static float OutQuart(float t)
        {
            float u = 1f - t;
            return 1f - u * u * u * u;
        }

        internal static float OutQuint(float t)
        {
            float u = 1f - t;
            return 1f - u * u * u * u * u;
        }

        internal static float OutSine(float t)
        {
            return MathF.Sin(t * MathF.PI / 2f);
        }

        internal static float OutExpo(float t)
        {
            return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
        }

        internal static float InBack(float t)
        {
            return t * t * ((BackOvershoot + 1f) * t - BackOvershoot);
        }

        internal static float OutBack(float t)
        {
            float u = t - 1f;
            return u * u * ((BackOvershoot + 1f) * u + BackOvershoot) + 1f;
        }
    }
}
