/*
 * While enabled, tags its object MainCamera, which is the tag Camera.main looks up, and switches
 * off the controller's main camera; disabling reverses both. The null checks let it run when no
 * controller exists.
 */
using GalraLio.MyGym.View.CameraHelpers;
using UnityEngine;

namespace GalraLio.MyGym.Logic.Tutorial.CutScenes
{
    public class CutSceneMainCamera : MonoBehaviour
    {
        private void OnEnable()
        {
            tag = "MainCamera";
            if(CameraController.instance != null)
                CameraController.instance.mainCameraOn = false;

        }

        private void OnDisable()
        {
            tag = "Untagged";
            if(CameraController.instance != null)
                CameraController.instance.mainCameraOn = true;
        }
    }
}
