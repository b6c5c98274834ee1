using System;
using UnityEngine;

namespace GalraLio.MyGym.View.CameraHelpers
{
    /// <summary>
    /// Raised while the camera is dragged, with the distance moved and whether it passed the move
    /// threshold.
    /// </summary>
    public delegate void OnCameraMoveEvent(float moveDistance, bool overThreshold);

    /// <summary>
    /// Raised with the camera's new distance when it zooms.
    /// </summary>
    public delegate void OnCameraZoomEvent(float distance);

    /// <summary>
    /// Where a camera move comes from: the player's touch, a scripted auto move, or code setting it
    /// directly.
    /// </summary>
    public enum InputOrigin
    {
        User,
        AutoMove,
        Manual
    }

    /// <summary>
    /// The game camera (CameraController) as commands, windows and tutorials drive it.
    /// </summary>
    public interface IGameCamera
    {
        bool enabled { get; set; }

        Camera UiCamera { get; }

        bool mainCameraOn { set; }

        float CurrentZoomValue { get; }

        float RotationAngle { get; }

        bool IsAutoMoving { get; }

        event Action onTransformUnstashComplete;

        void Animate(CameraMovement movement, bool forceInterrupt = false);

        void CenterCameraOn(Vector3 point, Action<bool> onComplete = null, bool ignoreOldCallback = false, bool interruptable = false);

        /// <summary>
        /// Remembers the camera's transform and moves it to the given place (a cut scene); see
        /// UnstashIfStashed.
        /// </summary>
        void StashCameraTransformAndMoveTo(Vector3 position, Vector3 rotationEuler, float time, float timeOut);

        void UnstashIfStashed();

        /// <summary>
        /// Keeps the zoom between min and max (0 far, 1 close).
        /// </summary>
        void LimitCameraZoom(float min, float max = 1f);

        void ResetZoomLimits();
    }
}
