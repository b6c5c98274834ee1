/*
 * Watches the camera's zoom distance and, in main mode, flips the shared global-view flag and
 * dispatches SwitchGlobalViewSignal whenever the distance crosses distanceToEnableGlobalView.
 */
using JetBrains.Annotations;
using strange.extensions.mediation.impl;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Core;
using UnityEngine;

namespace GalraLio.MyGym.View.CameraHelpers
{
    public class GlobalViewSwitcher : strange.extensions.mediation.impl.View
    {
        [Inject] public SwitchGlobalViewSignal SwitchGlobalViewSignal { get; set; }
        [Inject] public GlobalViewData GlobalViewData { get; set; }
        [Inject] public Game Game { get; set; }

        private CameraController cameraController;

        [SerializeField, EditorAssigned]
        protected float distanceToEnableGlobalView;

        protected override void Start()
        {
            base.Start();
            // Needs a CameraController on the same object.
            cameraController = GetComponent<CameraController>();
            cameraController.onCameraZoomEvent += OnOnCameraZoomEvent;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Covers the case where Start never assigned a controller.
            if (cameraController == null)
            {
                return;
            }

            cameraController.onCameraZoomEvent -= OnOnCameraZoomEvent;
        }

        /// <summary>
        /// Called every frame from the controller's zoom matching; checking the flag makes the
        /// signal fire once per crossing, so with a threshold of 20, distance 20 enables the view
        /// and 19.9 disables it. Outside main mode the flag is left unchanged.
        /// </summary>
        private void OnOnCameraZoomEvent(float distToFloor)
        {
            if (!Game.IsInMainMode)
            {
                return;
            }

            if (distToFloor >= distanceToEnableGlobalView &&
                !GlobalViewData.IsGlobalViewEnabled)
            {
                GlobalViewData.IsGlobalViewEnabled = true;
                SwitchGlobalViewSignal.Dispatch(true);
            }

            if (distToFloor < distanceToEnableGlobalView &&
                GlobalViewData.IsGlobalViewEnabled)
            {
                GlobalViewData.IsGlobalViewEnabled = false;
                SwitchGlobalViewSignal.Dispatch(false);
            }
        }
    }
}
