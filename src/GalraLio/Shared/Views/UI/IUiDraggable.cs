/*
 * Declares a draggable UI element: StartDrag takes a point and returns a vector, and MoveTo and
 * FinishDrag both take an IUiDragGoal.
 */
using UnityEngine;

namespace GalraLio.Shared.Views.UI
{
    public interface IUiDraggable
    {
        Vector3 StartDrag(Vector3 point);
        Canvas GetCanvas();
        void MoveTo(Vector3 pointPosition, Vector3 offset, IUiDragGoal goal);
        void FinishDrag(IUiDragGoal goal);
        void OnTouchDown();
        void OnTouchUp();
    }
}
