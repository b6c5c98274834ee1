/*
 * Drags one IUiDraggable across its canvas until release or abort. The constructor starts the drag
 * at once: it maps the start gesture to a world point on the draggable's canvas through the UI
 * camera, keeps the offset StartDrag returns, and calls OnTouchDown. Each drag step moves the
 * element by that offset toward the drag goal under the pointer. A touch up, on screen or on UI,
 * calls OnTouchUp and FinishDrag with the goal, then raises Complete.
 */
using HedgehogTeam.EasyTouch;
using GalraLio.MyGym.Controllers.Modes;
using GalraLio.MyGym.View.CameraHelpers;
using Galralio.Base.Utils;
using GalraLio.Shared.Views.UI;
using GalraLio.Utils;
using UnityEngine;

namespace Galralio.FairyChef.Controllers.Modes
{
    public class DraggingUiElementMode : DragMode
    {
        private readonly IUiDraggable draggable;
        private readonly Canvas canvas;
        private readonly Vector3 offset;
        private readonly Vector3 startPostion;
        private readonly Camera camera;

        public DraggingUiElementMode(IUiDraggable draggable, Gesture startGesture)
        {
            this.draggable = draggable;
            camera = CameraController.instance.UiCamera;
            canvas = draggable.GetCanvas();

            var screenPositionToWorldPoint = startGesture.ToWorldPointOnCanvas(canvas, camera);

            offset = draggable.StartDrag(screenPositionToWorldPoint);

            this.draggable.OnTouchDown();
        }

        public override void OnDrag(Gesture gesture)
        {
            Drag(gesture);
        }

        public override void OnOverUiElement(Gesture gesture)
        {
            Drag(gesture);
        }

        private void Drag(Gesture gesture)
        {
            // Over-UI callbacks that aren't drag events leave the element where it is.
            if (gesture.type != EasyTouch.EvtType.On_Drag)
            {
                return;
            }

            var uiGoal = CheckUiGoal(gesture);

            draggable.MoveTo(gesture.ToWorldPointOnCanvas(canvas, camera), offset, uiGoal);
        }

        private void Finish(Gesture gesture)
        {
            draggable.OnTouchUp();
            draggable.FinishDrag(CheckUiGoal(gesture));
            FireDragModeComplete();
        }

        private IUiDragGoal CheckUiGoal(Gesture gesture)
        {
            // A goal found under the pointer in UI wins; otherwise a component touched through at
            // that position is used, and null means no goal.
            var component = gesture.position.GetComponentInUi<IUiDragGoal>();

            if (component != null)
            {
                return component;
            }

            return ((Vector3) gesture.position).GetTouchedThroughComponent<IUiDragGoal>();
        }

        public override void Abort()
        {
            // Aborting only raises Complete, without calling OnTouchUp or FinishDrag on the
            // draggable.
            base.Abort();
            FireDragModeComplete();
        }

        public override void OnTouchUp(Gesture gesture)
        {
            Finish(gesture);
        }

        public override void OnUiTouchUp(Gesture gesture)
        {
            Finish(gesture);
        }
    }
}
