namespace GalraLio.MyGym.Logic.Tutorial.CutScenes
{
    /// <summary>
    /// Intro cut-scene that moves the game camera to its "Camera" child at the end.
    /// </summary>
    public class IntroCutScene : CutScene
    {
        protected override string CameraTransitionName => "Camera";
        protected override bool SetTransformOnEnd => true;
    }
}
