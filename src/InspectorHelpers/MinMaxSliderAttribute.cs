/*
 * PropertyAttribute carrying a lower and an upper bound, both fixed by the constructor, for a
 * property drawer to read.
 */
using System;
using UnityEngine;

namespace GalraLio.InspectorHelpers
{
    [Serializable]
    public class MinMaxSliderAttribute : PropertyAttribute
    {
        public readonly float max;
        public readonly float min;

        public MinMaxSliderAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }
}
