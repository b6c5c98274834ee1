/*
 * Base for HUD bars that show a level number, a fill and a current/needed text, with subclasses
 * supplying every figure through the abstract members. Redraw reads the subclass total and either
 * animates from the last drawn total or draws the new total at once.
 */
using JetBrains.Annotations;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Logic.Core;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.HUD.Elements
{
    public abstract class HudSlider : HudElement
    {
        [UsedImplicitly, SerializeField, EditorAssigned]
        protected Text level;
        
        [UsedImplicitly, SerializeField, EditorAssigned]
        protected Slider slider;

        [UsedImplicitly, SerializeField, EditorAssigned]
        protected Text representation;

        protected abstract int Total { get; }
        protected abstract int Normalized(float value);
        protected abstract int Ceil(float value);
        protected abstract int Level(float value);
        protected abstract bool IsMaximum(float value);

        /// <summary>
        /// Holds the last total drawn, and it starts at -1 so the first redraw jumps straight to
        /// the value.
        /// </summary>
        float oldValue = -1f;
        
        protected void Redraw()
        {
            var newValue = Total;

            // A one-second tween runs only when a positive earlier total differs from the new one.
            // First draws, a previous total of zero and unchanged totals are drawn at once.
            if (oldValue > 0 && oldValue != newValue) {
                LeanTween.value(gameObject, UpdateSlider, oldValue, newValue, 1f);
            } else {
                UpdateSlider(newValue);
            }

            oldValue = newValue;
        }
        
        void UpdateSlider(float value)
        {
            var isMax = IsMaximum(value);

            if (isMax) {
                representation.text = "MAX";
                slider.value = 1f;
            } else {
                var normal = Normalized(value);
                var ceil = Ceil(value);
                representation.text = $"{normal}/{ceil}";
                // The fractional part of the tweened value is added back because the subclasses
                // truncate it. For example, 180.5 with normal 80 and ceil 150 gives 80.5/150,
                // about 0.537.
                var sliderValue = ((value - (int) value) + normal) / ceil;
                slider.value = sliderValue;
            }

            
            level.text = Level(value).ToString();
        }
    }
}
