using UnityEngine;

namespace MathHelpers
{
    public static class ProbabilityExtensions
    {
        /// <summary>
        /// Picks at most one index: entry i is chosen with the chance probabilities[i] * factor (for
        /// chances per second and factor the frame time, the chance in this frame). Returns -1 when
        /// none is chosen.
        /// </summary>
        public static int SelectFromArray(this float[] probabilities, float factor)
        {
            float roll = Random.value;
            float sum = 0f;
            for (int i = 0; i < probabilities.Length; i++)
            {
                sum += probabilities[i] * factor;
                if (roll < sum)
                    return i;
            }

            return -1;
        }
    }
}
