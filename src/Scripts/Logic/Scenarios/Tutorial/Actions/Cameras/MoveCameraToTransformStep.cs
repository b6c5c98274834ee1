/*
 * Animates the camera toward a goal GameObject, using the goal's own IWorldPositionProvider
 * position when it has one and its transform position otherwise, flattened to height 0. Zoom and
 * rotation change only when they are set, and FinishEvent is raised when the movement completes.
 */
using HutongGames.PlayMaker;
using GalraLio.MyGym.View.CameraHelpers;
using GalraLio.MyGym.View.UI.OverheadUI;
using UnityEngine;

namespace GalraLio.MyGym.Scripts.Logic.Scenarios.Tutorial.Actions.Cameras
{
    public class MoveCameraToTransformStep : TutorialStep
    {
        public FsmGameObject goal;
        public FsmEvent FinishEvent;

        public FsmFloat Zoom;
        public FsmFloat Rotation;

        public override void OnEnter()
        {
            base.OnEnter();

            // GetComponent checks only the goal object itself, not its children as the room step
            // does.
            var c = goal.Value.GetComponent<IWorldPositionProvider>()?.GetWorldPosition();
            var position = c ?? goal.Value.transform.position;
            position = new Vector3(position.x, 0, position.z);
            
            var movement =
                new CameraMovement() {
                    Position = position,
                    OnComplete = result => Fsm.Event(FinishEvent),
                };


            if (!Zoom.IsNone)
            {
                movement.Zoom = Zoom.Value;
            }

            if (!Rotation.IsNone)
            {
                movement.Rotation = Rotation.Value;
            }
            // Of the camera steps shown, only this one sets IgnoreOldCallback and passes true to
            // Animate.
            movement.IgnoreOldCallback = true;
            CameraController.instance.Animate(movement, true);
        }
    }
}
