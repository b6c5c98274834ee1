/*
 * Marker anchor for the trainers button, adding nothing to TutorialAnchor.
 */
namespace GalraLio.MyGym.Logic.Tutorial.Anchors
{
    public class TrainersButtonAnchor : TutorialAnchor
    {
    }
}
