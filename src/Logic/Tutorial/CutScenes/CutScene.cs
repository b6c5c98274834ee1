/*
 * Plays an animated scenario, hiding the game camera's view and the GUI camera while it runs and
 * restoring them afterwards. Play starts the sequence; SwitchToGameCamera, PauseScene and SceneEnd
 * drive the rest. SceneEnd hands the instance back to the runner through Finish. Subclasses choose
 * the child transform the camera moves to at the end.
 */
using System;
using JetBrains.Annotations;
using GalraLio.MyGym.Logic.Scenarios;
using GalraLio.MyGym.View.CameraHelpers;
using GalraLio.MyGym.View.UI;
using UnityEngine;

namespace GalraLio.MyGym.Logic.Tutorial.CutScenes
{
    public class CutScene : Scenario
    {
        public const string NewTrainer = "NewTrainer";

        [EditorAssigned, SerializeField] public string id;

        [EditorAssigned, SerializeField]
        protected bool SwitchCameraOnStart = true;

        private Animator animator;
        private Transform cameraTransitionTransform;
        private int savedCameraCullingMask;
        private CameraController camera;

        public event Action CutSceneStopped;
        protected virtual string CameraTransitionName => "Camera";
        protected virtual bool SetTransformOnEnd => false;

        public override string Id => id;
        
        private bool guiCameraOn
        {
            set { GUIRoot.instance.UICamera.enabled = value; }
        }

        [UsedImplicitly]
        protected override void Awake()
        {
            base.Awake();
            animator = GetComponent<Animator>();
            // The as cast leaves camera null when the instance is not a CameraController, and Play
            // then throws NullReferenceException.
            camera = CameraController.instance as CameraController;
        }

        /// <summary>
        /// When SwitchCameraOnStart is false the cameras are left as they are, but the scene still
        /// plays.
        /// </summary>
        public void Play()
        {
            // Saved before any change so that SwitchToGameCamera can restore it. Calling that
            // method before Play restores the field's default value of 0.
            savedCameraCullingMask = camera.CameraCullingMask;
            cameraTransitionTransform = transform.Find(CameraTransitionName);

            if (SwitchCameraOnStart)
            {
                // A culling mask of 0 makes the game camera render no layers.
                camera.CameraCullingMask = 0;
                guiCameraOn = false;
            }
            gameObject.SetActive(true);

            animator.enabled = true;
            // Rebind resets the animator so that each play starts from the beginning.
            animator.Rebind();
        }

        /// <summary>
        /// It re-enables the GUI camera even when SwitchCameraOnStart was false.
        /// </summary>
        [UsedImplicitly]
        public void SwitchToGameCamera()
        {
            camera.CameraCullingMask = savedCameraCullingMask;

            if (cameraTransitionTransform != null && SetTransformOnEnd)
                camera.SetCameraTransform(cameraTransitionTransform, true);

            guiCameraOn = true;
        }

        [UsedImplicitly]
        public void PauseScene()
        {
            animator.speed  = 0f;

            // Listeners receive the same event on a pause as at the end of the scene.
            CutSceneStopped?.Invoke();
        }

        public void ContinueScene()
        {
            animator.speed = 1;
        }

        [UsedImplicitly]
        public void SceneEnd()
        {
            animator.enabled = false;
            CutSceneStopped?.Invoke();
            // Destroys this object through the runner, so nothing should use it afterwards.
            Finish();
        }
    }
}
