/*
 * Moves a UI element with the pointer and decides, once the pointer has travelled far enough,
 * whether the gesture is a drag or a tap. Callers call StartDrag to record the start and get an
 * offset, pass each pointer position with that offset to MoveTo, and end with FinishDrag. The
 * startingPosition and totalDeltaCheckDone fields carry the gesture state between these calls, and
 * subclasses react to each move through OnMovingTo.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace GalraLio.Shared.Views.UI
{
    public abstract class UiDraggable : MonoBehaviour, IUiDraggable
    {
        public event Action DragStarted = () => { };
        public event Action TouchDown = () => { };
        public event Action<bool> TouchUp = value => { };
        public event Action<IUiDragGoal> DragOver = uiDragGoal => { };
        public event Action Tapped = () => { };

        public bool AnimateSelf { get; set; } = true;

        private Vector3 startingPosition;

        private bool totalDeltaCheckDone;

        public bool CanBeDragged { get; set; } = true;
        private Vector3 globalStartingPosition;
        public bool IsDragging { get; private set; }
        public Color Color { get; set; }

        /// <summary>
        /// Checked once per gesture, when the threshold is crossed, with the element and its
        /// local-space delta; returning false cancels the drag.
        /// </summary>
        public Func<UiDraggable, Vector3, bool> ShouldStartDragPredicate = (a, b) => true;

        public void OnTouchDown()
        {
            TouchDown();
        }

        public void OnTouchUp()
        {
            // Reports IsDragging as it stands at this moment; FinishDrag resets it to false.
            TouchUp(IsDragging);
        }

        protected abstract void OnMovingTo(Vector3 point, IUiDragGoal goal);

        public void FinishDrag(IUiDragGoal goal)
        {
            // The 2.5 local-unit threshold was never crossed, so the gesture counts as a tap.
            if (!totalDeltaCheckDone)
            {
                Tapped();
                return;
            }

            // A refused drag already snapped back and reported DragOver in MoveTo.
            if (!IsDragging)
                return;

            if (AnimateSelf || goal == null)
                AnimateToStart();
            IsDragging = false;

            DragOver(goal);
        }

        public void AnimateToStart(bool fast = false)
        {
            // The Unity null check skips an element that has been destroyed.
            if (!this)
                return;
            if (fast)
            {
                transform.localPosition = startingPosition;

                // From() makes the tween grow the element from zero to its current scale over 0.3
                // s.
                transform.DOScale(0f, 0.3f)
                    .From();
            }
            else
            {
                transform.DOLocalMove(startingPosition, 0.3f)
                    .SetEase(Ease.OutExpo);
            }
        }

        public Vector3 StartDrag(Vector3 point)
        {
            totalDeltaCheckDone = false;
            startingPosition = transform.localPosition;
            globalStartingPosition = transform.position;
            // Passing this offset to MoveTo makes delta equal to the pointer's travel since
            // StartDrag, so the grab point stays fixed under the pointer.
            return transform.position - point;
        }

        public Canvas GetCanvas()
        {
            return GetComponentInParent<Canvas>();
        }

        public void MoveTo(Vector3 point, Vector3 offset, IUiDragGoal goal)
        {
            // After a refused drag, further moves are ignored until the next StartDrag.
            if (!IsDragging && totalDeltaCheckDone)
                return;
            var delta = point - globalStartingPosition + offset;
            var local = transform.InverseTransformVector(delta);

            // For example, a pointer that has moved 1 local unit still moves the element but
            // decides nothing; at 2.5 or more, the predicate and CanBeDragged are checked once.
            if (!totalDeltaCheckDone && local.magnitude >= 2.5f)
            {
                totalDeltaCheckDone = true;
                if (!ShouldStartDragPredicate(this, local) || !CanBeDragged)
                {
                    transform.localPosition = startingPosition;
                    IsDragging = false;
                    DragOver(goal);
                    return;
                }
                IsDragging = true;
                DragStarted();
            }

            transform.position = point + offset;
            OnMovingTo(point, goal);
        }

        public virtual void ClearSubs()
        {
            // TouchDown and TouchUp keep their handlers.
            DragStarted = () => { };
            DragOver = uiDragGoal => { };
            Tapped = () => { };
        }
    }
}
