/*
 * Moves the camera object to (X, Z) at its current height without animation and finishes at once.
 * The explicit cast throws InvalidCastException when the controller instance is of another type.
 */
using HutongGames.PlayMaker;
using GalraLio.MyGym.View.CameraHelpers;
using UnityEngine;

namespace GalraLio.MyGym.Scripts.Logic.Scenarios.Tutorial.Actions.Cameras
{
    public class QuicMoveCameraStep : TutorialStep
    {
        public FsmFloat X;
        public FsmFloat Z;

        public override void OnEnter()
        {
            base.OnEnter();
            var cameraTransform = ((CameraController) CameraController.instance).gameObject;
            cameraTransform.transform.position =
                new Vector3(X.Value, cameraTransform.transform.position.y, Z.Value);
            Finish();
        }
    }
}
