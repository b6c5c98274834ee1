/*
 * Animates the camera to the ground-plane point (X, 0, Z), changing zoom or rotation only when
 * those FSM variables are set. The action does not call Finish; the FSM moves on when the camera's
 * OnComplete raises FinishEvent.
 */
using HutongGames.PlayMaker;
using GalraLio.MyGym.View.CameraHelpers;
using UnityEngine;

namespace GalraLio.MyGym.Scripts.Logic.Scenarios.Tutorial.Actions.Cameras
{
    public class MoveCameraToPointStep : TutorialStep
    {
        public FsmFloat X;
        public FsmFloat Z;
        public FsmFloat Zoom;
        public FsmFloat Rotation;

        public FsmEvent FinishEvent;

        public override void OnEnter()
        {
            base.OnEnter();

            var move = new CameraMovement() {
                Position = new Vector3(
                    X.Value,
                    0,
                    Z.Value),
                OnComplete = result => Fsm.Event(FinishEvent)
            };

            if (!Zoom.IsNone)
            {
                move.Zoom = Zoom.Value;
            }

            if (!Rotation.IsNone)
            {
                move.Rotation = Rotation.Value;
            }
            CameraController.instance.Animate(move);
        }
    }
}
