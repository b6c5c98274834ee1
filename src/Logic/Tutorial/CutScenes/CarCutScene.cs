/*
 * A cut scene that moves the camera to its Cam3 child when it ends.
 */
namespace GalraLio.MyGym.Logic.Tutorial.CutScenes
{
    public class CarCutScene : CutScene
    {
        protected override string CameraTransitionName => "Cam3";
        protected override bool SetTransformOnEnd => true;
    }
}
