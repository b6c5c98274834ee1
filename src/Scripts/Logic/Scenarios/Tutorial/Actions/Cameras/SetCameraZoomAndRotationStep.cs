/*
 * Starts an interruptable camera animation to the given zoom and rotation, then finishes without
 * waiting for it. Both values are always passed, unlike the move steps, which skip unset values.
 */
using HutongGames.PlayMaker;
using GalraLio.MyGym.View.CameraHelpers;

namespace GalraLio.MyGym.Scripts.Logic.Scenarios.Tutorial.Actions.Cameras
{
    public class SetCameraZoomAndRotationStep : TutorialStep
    {
        public FsmFloat Zoom;
        public FsmFloat Rotation;
        
        public override void OnEnter()
        {
            base.OnEnter();

            var camera = CameraController.instance;
            
            camera.Animate(new CameraMovement()
                           {
                               Zoom     = Zoom.Value,
                               Rotation = Rotation.Value,
                               Interruptable = true,
                           });
            Finish();
        }
    }
}
