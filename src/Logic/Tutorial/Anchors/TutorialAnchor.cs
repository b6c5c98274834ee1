using UnityEngine;

namespace GalraLio.MyGym.Logic.Tutorial.Anchors
{
    /// <summary>
    /// Marks a scene object that tutorial steps point at; each subclass names one such object.
    /// </summary>
    public abstract class TutorialAnchor : MonoBehaviour
    {
    }
}
