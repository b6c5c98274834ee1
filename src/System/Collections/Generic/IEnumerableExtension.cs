/*
 * Random-order helpers: a lazy shuffle driven by a caller's generator, an in-place shuffle using
 * one shared generator, and a single random pick.
 */
using System.Collections.Generic;
using System;
using System.Linq;

namespace System.Collections.Generic
{
    public static class IEnumerableExtension
    {
        public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source, System.Random rng)
        {
            var elements = source.ToArray();
            for (var i = elements.Length - 1; i >= 0; i--)
            {
                // Lazy Fisher-Yates: each step yields a random pick from the unyielded prefix [0,
                // i] and moves element i into the picked slot. For [a, b, c], picking index 0
                // yields a and leaves c and b to choose from.
                var swapIndex = rng.Next(i + 1);
                yield return elements[swapIndex];
                elements[swapIndex] = elements[i];
            }
        }

        private static System.Random rng = new System.Random();

        public static void Shuffle<T>(this IList<T> list)
        {
            var n = list.Count;
            while (n > 1)
            {
                n--;
                var k = rng.Next(n + 1);
                var value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        public static T Random<T>(this IList<T> list)
        {
            // An empty list throws, because index 0 is out of range.
            return list[UnityEngine.Random.Range(0, list.Count)];
        }
    }
}
