/*
 * Two tutorial steps that forbid or allow manual camera input on the controller attached to
 * Camera.main's object, then finish at once. Both need the MainCamera-tagged camera to carry a
 * CameraController.
 */
using GalraLio.MyGym.View.CameraHelpers;
using UnityEngine;

namespace GalraLio.MyGym.Scripts.Logic.Scenarios.Tutorial.Actions.Cameras
{
    public class LockCameraStep : TutorialStep
    {
        public override void OnEnter()
        {
            base.OnEnter();
            var cc = Camera.main.gameObject.GetComponent<CameraController>();
            Debug.Log("Locking camera!");
            cc.states.ManualInputForbidden = true;
            Finish();
        }
    }

    public class UnlockCameraStep : TutorialStep
    {
        public override void OnEnter()
        {
            base.OnEnter();
            var cc = Camera.main.gameObject.GetComponent<CameraController>();
            cc.states.ManualInputForbidden = false;
            Finish();
        }
    }
}
