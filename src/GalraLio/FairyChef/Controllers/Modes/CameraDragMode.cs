/*
 * Maps touch and mouse input to movement, zoom and rotation of the shared CameraController. Start
 * must run first, because it fetches the camera and builds the ground plane y = 0 that drags
 * raycast against. A first-finger touch anchors a drag at the plane hit relative to the camera
 * plus the camera's position delta. Each single-finger drag then sends that delta plus the scaled
 * offset to the new hit. needReset makes the next drag re-anchor, and the UI EventSystem is off
 * while dragging and back on at touch up.
 */
using System.Collections.Generic;
using HedgehogTeam.EasyTouch;
using GalraLio.MyGym.Controllers.Modes;
using GalraLio.MyGym.View.CameraHelpers;
using GalraLio.MyGym.View.Inputs;
using UnityEngine;

namespace Galralio.FairyChef.Controllers.Modes
{
    public class CameraDragMode : DragMode
    {
        private CameraController camera;
        private Vector3 dragStartPosition;
        private Plane plane;
        private Vector3 zoomDelta;
        private Vector3 positionDelta;
        private bool isDragging;
        private bool needReset;
        private float totalZoom;
        private Vector3 dragStartPositionDelta;
        /// <summary>
        /// Reused buffer for EventSystem.RaycastAll results, so checking a touch start doesn't
        /// allocate a new list.
        /// </summary>
        private readonly List<UnityEngine.EventSystems.RaycastResult> ignoreCameraMovementHitsCache = new List<UnityEngine.EventSystems.RaycastResult>(8);

        public override void Start()
        {
            camera = CameraController.instance as CameraController;

            plane = new Plane(Vector3.up, Vector3.zero);
        }

        public override void CleanUp()
        {
        }

        private void OnCameraCentered(Vector3 vector3)
        {
            GalraLio.Debug.Log($"camera centered on {vector3}");
            positionDelta += vector3;
        }

        public override void EditorUpdate()
        {
            base.EditorUpdate();

            // Editor-only right-button rotation by horizontal mouse motion times rotationSpeed /
            // 3; motion of exactly zero skips the call.
            if (Input.mousePresent && Input.GetButton("Fire2"))
            {
                var horizontal = Input.GetAxis("Mouse X") * camera.cameraRotation.rotationSpeed / 3f;

                if (!horizontal.Equals(0))
                {
                    camera.RotateBy(horizontal, InputOrigin.Manual);
                }
            }
        }

        public override void OnDrag(Gesture gesture)
        {
            // While movement is disallowed, a reset is flagged so the drag re-anchors from the
            // camera's position once movement returns, instead of jumping by the offset built up
            // meanwhile.
            if (CantDrag())
            {
                needReset = true;
                return;
            }

            if (!isDragging || gesture.touchCount > 1)
            {
                return;
            }

            if (needReset)
            {
                StartDragging(gesture);
                needReset = false;
            }

            // Turning the EventSystem off keeps UI elements from receiving the pointer during a
            // camera drag; OnTouchUp turns it back on.
            if (EventSystem.enabled)
            {
                EventSystem.enabled = false;
            }

            var ray = UnityEngine.Camera.main.ScreenPointToRay(gesture.position);
            var distance = 0f;

            if (plane.Raycast(ray, out distance))
            {
                var targetPos = ray.GetPoint(distance) - camera.transform.position;
                // Example: anchor (0, -10, 5), current hit (1, -10, 3) and moveMultiplier 2 give
                // testPos (-2, 0, 4). Only x and z are added to the start delta, with the opposite
                // sign of the finger's motion.
                var testPos = (dragStartPosition - targetPos) * camera.cameraMove.moveMultiplier;
                if (!camera.TryUpdatePositionDelta(
                        new Vector3(testPos.x, 0, testPos.z) + dragStartPositionDelta,
                        InputOrigin.Manual))
                {
                    // A refused move re-anchors at the next drag, so later offsets start from
                    // where the camera actually is.
                    needReset = true;
                }
            }
        }

        private bool CantDrag()
        {
            if (!camera.MovementAllowed)
            {
                return true;
            }
            return false;
        }

        public override void OnDragEnd(Gesture gesture)
        {
            // A count of 1 ends the drag. A count of 2 means a finger left a two-finger gesture,
            // so the remaining finger re-anchors on its next drag. Other counts change nothing.
            switch (gesture.touchCount)
            {
                case 1:
                    isDragging = false;
                    break;
                case 2:
                    needReset = true;
                    break;
            }
        }

        public override void OnTouchStart(Gesture gesture)
        {
            if (gesture.fingerIndex > 0)
            {
                return;
            }

            if (CantDrag() || ShouldIgnoreMovement(gesture))
            {
                return;
            }

            StartDragging(gesture);
        }

        public override void OnTouchUp(Gesture gesture)
        {
            if (!EventSystem.enabled)
            {
                EventSystem.enabled = true;
            }

            OnDragEnd(gesture);
        }

        private bool ShouldIgnoreMovement(Gesture gesture)
        {
            if (EventSystem == null || camera.ignoreMovementOverLayers.value == 0)
            {
                return false;
            }

            var currentHits = new UnityEngine.EventSystems.PointerEventData(EventSystem)
            {
                position = gesture.position
            };
            EventSystem.RaycastAll(currentHits, ignoreCameraMovementHitsCache);
            foreach (var raycastResult in ignoreCameraMovementHitsCache)
            {
                // Bit test: an object on layer 5 gives 1 << 5 = 32, which blocks movement when bit
                // 5 is set in ignoreMovementOverLayers.
                if (raycastResult.isValid && raycastResult.gameObject != null &&
                    ((1 << raycastResult.gameObject.layer) & camera.ignoreMovementOverLayers.value) != 0)
                {
                    return true;
                }
            }

            return false;
        }

        private void StartDragging(Gesture gesture)
        {
            // isDragging is set even when the ray misses the plane, and in that case the previous
            // anchor is kept.
            isDragging = true;
            var ray = UnityEngine.Camera.main.ScreenPointToRay(gesture.position);
            var distance = 0f;

            if (plane.Raycast(ray, out distance))
            {
                dragStartPosition = ray.GetPoint(distance) - camera.transform.position;
                dragStartPositionDelta = camera.PositionDelta;
            }
        }

        public override void OnPinch(float delta)
        {
            if (CantDrag() || Mathf.Abs(delta) < camera.cameraMove.pinchThreshold)
            {
                return;
            }

            camera.TryUpdateZoom(camera.CurrentZoomValue + delta * TouchHelper.GetDpiCoef() * camera.cameraZoom.zoomMultiplier, InputOrigin.Manual);
        }

        public override void OnMouseWheel(float delta)
        {
            // Dividing by the DPI coefficient cancels OnPinch's multiplication. A wheel delta of
            // 0.5 with coefficient 2 passes 0.25 to the threshold check and changes zoom by 0.5 ×
            // zoomMultiplier.
            OnPinch(delta / TouchHelper.GetDpiCoef());
        }

        public override void OnTwist(Gesture gesture)
        {
            // Twists under twistThreshold in magnitude are ignored; this handler doesn't consult
            // MovementAllowed.
            if (Mathf.Abs(gesture.twistAngle) < camera.cameraMove.twistThreshold)
            {
                return;
            }
            camera.RotateBy(gesture.twistAngle, InputOrigin.Manual);
        }
    }
}
