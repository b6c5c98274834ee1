/*
 * Describes one scripted camera move: PerformOn builds a DOTween sequence of parallel tweens for
 * whichever of position, rotation and zoom are set. Each tween drives the CameraController with
 * InputOrigin.AutoMove, so ManualInputForbidden doesn't block it. Completed becomes true when the
 * sequence finishes or Interrupt is called, and OnComplete then receives true or false.
 */
using System;
using DG.Tweening;
using UnityEngine;
using GalraLio.Utils;

namespace GalraLio.MyGym.View.CameraHelpers
{
    public class CameraMovement
    {
        #region Properties

        private DG.Tweening.Sequence sequence;

        public float SpeedUnitsPerSecond { get; set; } = 5;
        public float MaxDuration { get; set; } = 1;

        #endregion //Properties

        private CameraController camera;

        public Vector3? Position { get; set; }
        public float? Rotation { get; set; }
        public float? Zoom { get; set; }
        public Action<bool> OnComplete { get; set; }

        /// <summary>
        /// Iterrupted call won't call OnComplete
        /// </summary>
        public bool IgnoreOldCallback { get; set; }

        /// <summary>
        /// Allow new movement request to interrupt ones with this flag set
        /// </summary>
        public bool Interruptable { get; set; }

        public float? Duration { get; set; }

        public bool Completed { get; private set; }

        public bool CanBeInterrupted { get { return Interruptable || Completed; } }

        public void PerformOn(CameraController camera)
        {
            // Set before CalculateDuration, which reads the camera's LookAtPoint.
            this.camera = camera;
            sequence = DOTween.Sequence();

            float duration = CalculateDuration();

            if (Position.HasValue)
            {
                Vector3 oldDelta = camera.PositionDelta;
                // The goal is expressed as a pan offset. Adding the gap between the target and the
                // look-at that the pivot is eased to onto the current delta lands the pivot on
                // Position.
                Vector3 goal = Position.Value - camera.TargetLookAtPoint + oldDelta;

                // Lerps the pan offset from its start to the goal; each step still goes through
                // the controller's radius clamp.
                sequence.Insert(0, DOVirtual.Float(0, 1, duration,
                    (value) => { camera.TryUpdatePositionDelta(Vector3.Lerp(oldDelta, goal, value), InputOrigin.AutoMove); }));
            }

            if (Rotation.HasValue)
            {
                float currentAngle = camera.RotationAngle.NormalizedAngle();
                float targetAngle = Rotation.Value.NormalizedAngle();

                // Tweens numerically between the two normalized angles, which is not necessarily
                // the shorter way round.
                sequence.Insert(0, DOVirtual.Float(currentAngle, targetAngle, duration,
                    (value) => { camera.RotateTo(value, InputOrigin.AutoMove); }));
            }

            if (Zoom.HasValue)
            {
                float current = camera.CurrentZoomValue;
                float target = Mathf.Clamp01(Zoom.Value);

                sequence.Insert(0, DOVirtual.Float(current, target, duration,
                    (value) => { camera.TryUpdateZoom(value, InputOrigin.AutoMove); }));
            }

            sequence.Play().OnComplete(() =>
            {
                Completed = true;
                OnComplete?.Invoke(true);
            });
        }

        /// <summary>
        /// Completed is set first, so CanBeInterrupted is already true for any code the callback
        /// runs.
        /// </summary>
        public void Interrupt(bool ignoreOldCallback)
        {
            Completed = true;

            if (!ignoreOldCallback)
            {
                OnComplete?.Invoke(false);
            }

            sequence?.Kill();
        }


        /// <summary>
        /// Distance over speed, capped at MaxDuration and raised to at least 0.5 s, is returned
        /// only when Position is combined with rotation or zoom: 3 units at 5 per second gives 0.6
        /// s, 1 unit gives 0.5 s. Every other case, position alone included, uses Duration or 0.5
        /// s.
        /// </summary>
        private float CalculateDuration()
        {
            float resultDuration;
            if (Position.HasValue)
            {
                float moveDist = (Position.Value - camera.LookAtPoint).magnitude;
                resultDuration = Mathf.Clamp(moveDist / SpeedUnitsPerSecond, 0, MaxDuration);

                if (Rotation.HasValue || Zoom.HasValue)
                {
                    return Mathf.Max(resultDuration, 0.5f);
                }
            }

            return Duration ?? 0.5f;
        }

    }
}
