/*
 * Drives a pivot-and-distance game camera: cameraSetupTransform is a pivot that each Update eases
 * toward defaultPos plus PositionDelta, while this camera object is placed straight back from its
 * parent by a distance read from a zoom curve, and the pivot's pitch comes from a second curve.
 * Pan, zoom and rotate requests arrive either from user input or from CameraMovement tweens,
 * tagged by InputOrigin so user requests can be refused while auto-moves still run. Pan goals are
 * clamped to a sphere around cameraOrigin. A separate stash path tweens the camera itself to a
 * fixed pose with LeanTween and back, pausing zoom matching and rotation meanwhile.
 */
using System;
using DG.Tweening;
using JetBrains.Annotations;
using GalraLio.MyGym.Logic.Core;
using GalraLio.Utils;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GalraLio.MyGym.View.CameraHelpers
{
    public class CameraController : MonoBehaviour, IGameCamera
    {
        #region Fields

        [SerializeField, EditorAssigned] protected Transform cameraSetupTransform;
        [SerializeField, EditorAssigned] private Camera uiCamera;

        /// <summary>
        /// Points to the most recently awoken controller; OnDestroy clears it even if another
        /// controller has replaced it since.
        /// </summary>
        public static IGameCamera instance;

        private OnCameraMoveEvent onCameraMoveEvent;
        private Action onCameraDualTouchHandler;
        private OnCameraZoomEvent onCameraZoomHandler;

        [SerializeField] public LayerMask ignoreMovementOverLayers;

        [SerializeField] public CameraMove cameraMove;
        [SerializeField] public CameraZoom cameraZoom;
        [SerializeField] public CameraRotation cameraRotation;
        /// <summary>
        /// Threshold for FitToViewport in normalized screen units: 0 is the screen center, 1 the
        /// middle of an edge and about 1.41 a corner.
        /// </summary>
        [SerializeField] protected float centrationRadius;
        [SerializeField, Tooltip("Used as center of bounding sphere"), EditorAssigned]
        private Vector3 cameraOrigin;
        /// <summary>
        /// TryUpdatePositionDelta keeps pan goals within this distance of cameraOrigin.
        /// </summary>
        [SerializeField, EditorAssigned] private float cameraMovementRadius;

        [SerializeField, Range(0, 1), Tooltip("Ranged from 0 (camera far from ground) to 1 (camera close to ground)")]
        protected float currentZoomValue;

        #endregion //Fields

        #region Events

        public event OnCameraMoveEvent OnCameraMoveEvent
        {
            add { onCameraMoveEvent += value; }
            remove { onCameraMoveEvent -= value; }
        }

        public event Action onCameraDualTouchEvent
        {
            add { onCameraDualTouchHandler += value; }
            remove { onCameraDualTouchHandler -= value; }
        }

        public event OnCameraZoomEvent onCameraZoomEvent
        {
            add { onCameraZoomHandler += value; }
            remove { onCameraZoomHandler -= value; }
        }

        #endregion //Events

        #region Properties

        public UnityEngine.Camera UiCamera
        {
            get { return uiCamera; }
        }

        public float CurrentZoomValue
        {
            get { return currentZoomValue; }
        }

        #endregion //Properties

        public TStates states;

        private Action onCameraMoveCompleteCallback;
        private Action onTransformUnstashCompleteCallback;

        /// <summary>
        /// Bounds applied by TryUpdateZoom; the defaults are the full 0..1 range that
        /// ResetZoomLimits restores.
        /// </summary>
        private float minZoom = 0;
        private float maxZoom = 1;
        /// <summary>
        /// Sum of the pivot's per-frame steps since the last Flush; its length is reported as
        /// moveDistance.
        /// </summary>
        private Vector3 totalMove = Vector3.zero;
        private float inertionRotate;
        private Camera selfCamera;
        /// <summary>
        /// True while a stash or unstash tween runs; it blocks zoom matching, rotation and a new
        /// unstash.
        /// </summary>
        private bool stashMovementOn = false;
        private bool ignoreCameraMovement;
        /// <summary>
        /// Pivot position captured in Awake; every pan offset is measured from it.
        /// </summary>
        private Vector3 defaultPos = Vector3.zero;

        private Plane plane;
        /// <summary>
        /// Horizontal plane at y = 0 used for raycasts onto the ground.
        /// </summary>
        private Plane groundPlane = new Plane(Vector3.up, Vector3.zero);

        /// <summary>
        /// Last movement started through Animate; it stays referenced after finishing, with
        /// Completed then true.
        /// </summary>
        private CameraMovement currentAutoMove;

        /// <summary>
        /// Pose the camera returns to on unstash; a zero stashPosition is read as nothing stashed.
        /// </summary>
        private Vector3 stashPosition;
        private Vector3 stashRotation;
        private float stashTimeOut;

        /// <summary>
        /// dragEquip and windowOpened freeze pivot easing in Update; ManualInputForbidden makes
        /// pan, zoom and rotate requests from InputOrigin.User be ignored.
        /// </summary>
        public struct TStates
        {
            public bool dragEquip { get; set; }
            public bool windowOpened { get; set; }
            public bool ManualInputForbidden { get; set; }
        }

        [Serializable]
        public struct CameraMove
        {
            public float twistThreshold;
            public float pinchThreshold;
            public float moveMultiplier;

            /// <summary>
            /// Lerp factor per second: with 10 and a 0.02 s frame the pivot covers 20% of the
            /// remaining gap that frame.
            /// </summary>
            [Range(1, 25)]
            public float smoothness;

            /// <summary>
            /// Distance past which the move event's second argument becomes true.
            /// </summary>
            public float moveThreshold;
        }

        [Serializable]
        public struct CameraRotation
        {
            public float rotationSpeed;

            [Range(0f, 359f)]
            public float rotationAngle;
        }

        [Serializable]
        public struct CameraZoom
        {
            public float zoomMultiplier;
            /// <summary>
            /// Maps the zoom value to the camera's distance back from the pivot; SetCameraTransform
            /// uses Evaluate(1) as the lower clamp bound and Evaluate(0) as the upper.
            /// </summary>
            public AnimationCurve zoomDistanceCurve;
            /// <summary>
            /// Maps the zoom value to the pivot's pitch in degrees.
            /// </summary>
            public AnimationCurve zoomRotationCurve;
        }

        /// <summary>
        /// Length of totalMove; Flush sets it to 0 when the pivot settles or movement is blocked.
        /// </summary>
        public float moveDistance { get; private set; }


        /// <summary>
        /// Pan offset from defaultPos; written by TryUpdatePositionDelta after its clamp and by
        /// SetCameraTransform.
        /// </summary>
        public Vector3 PositionDelta { get; private set; }

        public bool mainCameraOn
        {
            set { SetMainCamera(value); }
        }

        public int CameraCullingMask
        {
            get { return selfCamera != null ? selfCamera.cullingMask : 0; }
            set
            {
                if (selfCamera != null)
                {
                    selfCamera.cullingMask = value;
                }
            }
        }

        public bool IsCameraStashed
        {
            get { return stashPosition != Vector3.zero; }
        }

        public float RotationAngle { get; private set; }

        public bool IsAutoMoving
        {
            get { return false; }
        }

        public Vector3 LookAtPoint
        {
            get { return cameraSetupTransform.position; }
        }

        /// <summary>
        /// Where the pivot is eased to: LookAtPoint once the current pan has settled.
        /// </summary>
        public Vector3 TargetLookAtPoint => defaultPos + PositionDelta;

        public bool MovementAllowed
        {
            get { return !states.dragEquip && !states.windowOpened; }
        }

        /// <summary>
        /// Only stores the bounds; currentZoomValue is not re-clamped until the next TryUpdateZoom.
        /// </summary>
        public void LimitCameraZoom(float min, float max)
        {
            minZoom = min;
            maxZoom = max;
        }

        public void ResetZoomLimits()
        {
            minZoom = 0;
            maxZoom = 1;
        }


        #region Camera override Methods


        private void Awake()
        {
            plane = new Plane(Vector3.up, Vector3.zero);
            selfCamera = GetComponent<UnityEngine.Camera>();
            instance = this;
            // Captured once, so later moves of the pivot by SetCameraTransform appear as
            // PositionDelta instead of shifting this base.
            defaultPos = cameraSetupTransform.position;
        }

        private void OnDestroy()
        {
            instance = null;
        }

        private void Start()
        {
            // Cached pivot yaw; RotateBy and SetCameraTransform keep it current.
            RotationAngle = cameraSetupTransform.eulerAngles.y;
        }

        [UsedImplicitly]
        public void Update()
        {
            if (MovementAllowed)
            {
                // Exponential easing: each frame covers smoothness * deltaTime of the remaining
                // gap, so the pivot approaches the target without quite reaching it.
                Vector3 lerpPosition = Vector3.Lerp(cameraSetupTransform.transform.position,
                    defaultPos + PositionDelta,
                    cameraMove.smoothness * Time.deltaTime);

                Vector3 delta = lerpPosition - cameraSetupTransform.transform.position;

                // A step under about 0.0032 units (squared length 0.00001) counts as settled; the
                // pivot stays put and the totals reset, so the next pan reports distance from
                // zero.
                if (delta.sqrMagnitude < 0.00001f)
                {
                    Flush();
                }
                else
                {
                    cameraSetupTransform.transform.position = lerpPosition;
                    totalMove += delta;
                    moveDistance = totalMove.magnitude;
                    if (onCameraMoveEvent != null)
                    {
                        // Reports the distance covered in this pan and whether it passed
                        // moveThreshold.
                        onCameraMoveEvent(moveDistance, moveDistance > cameraMove.moveThreshold);
                    }
                }
            }
            else
            {
                Flush();
            }

            // Runs even while movement is blocked, so zoom changes still apply every frame.
            MatchPositionToZoomValue();
        }

        #endregion

        /// <summary>
        /// Returns true only when the goal was applied without clamping. User requests are refused
        /// under ManualInputForbidden or while a non-interruptable auto-move runs; an interruptable
        /// one is stopped and its OnComplete receives false.
        /// </summary>
        public bool TryUpdatePositionDelta(Vector3 delta, InputOrigin origin)
        {
            if (states.ManualInputForbidden && origin == InputOrigin.User)
            {
                return false;
            }

            if (origin == InputOrigin.AutoMove || TryInterruptAutoMove(false))
            {
                bool isClamped = false;

                // The clamp is around cameraOrigin: with origin (0,0,0), radius 10, defaultPos
                // (2,0,0) and delta (12,0,0), the goal (14,0,0) becomes (10,0,0), PositionDelta
                // becomes (8,0,0) and false is returned.
                Vector3 targetPosition = defaultPos + delta;
                targetPosition -= cameraOrigin;
                targetPosition = Vector3.ClampMagnitude(targetPosition, cameraMovementRadius);

                if (targetPosition.magnitude.Equals(cameraMovementRadius))
                {
                    isClamped = true;
                }

                targetPosition += cameraOrigin;
                PositionDelta = targetPosition - defaultPos;

                return !isClamped;
            }

            return false;
        }

        /// <summary>
        /// Returns true when no unfinished move exists or the current one was interrupted; a
        /// non-interruptable move is kept unless forced. ignoreMoveCallback keeps the interrupted
        /// move's OnComplete(false) from firing.
        /// </summary>
        private bool TryInterruptAutoMove(bool forceInterrupt, bool ignoreMoveCallback = false)
        {
            if (currentAutoMove != null && !currentAutoMove.Completed)
            {
                if (!currentAutoMove.CanBeInterrupted && !forceInterrupt)
                {
                    Debug.LogWarning("automove non-interruptable, ignoring request");
                    return false;
                }

                currentAutoMove.Interrupt(ignoreMoveCallback);
            }

            return true;
        }

        /// <summary>
        /// When refused, the new movement never runs and its OnComplete is never called.
        /// </summary>
        public void Animate(CameraMovement movement, bool forceInterrupt = false)
        {
            if (TryInterruptAutoMove(forceInterrupt, movement.IgnoreOldCallback))
            {
                currentAutoMove = movement;
                currentAutoMove.PerformOn(this);
            }
        }

        /// <summary>
        /// Builds a position-only move that runs for 0.5 s because no Duration is set; it is not
        /// forced, so it is dropped while a non-interruptable move runs.
        /// </summary>
        public void CenterCameraOn(Vector3 point, Action<bool> onComplete = null, bool ignoreOldCallback = false,
            bool interruptable = false)
        {
            Debug.Log($"centering on {point}");

            CameraMovement movement = new CameraMovement
            {
                Position = point,
                OnComplete = onComplete,
                IgnoreOldCallback = ignoreOldCallback,
                Interruptable = interruptable
            };

            Animate(movement);
        }

        public void FitToViewport(Vector3 position, Action<bool> onComplete = null)
        {
            if (selfCamera != null)
            {
                Vector2 screenCenter = new Vector2(Screen.width / 2f, Screen.height / 2f);
                Vector3 screenSpacePositionV3 = selfCamera.WorldToScreenPoint(position);
                Vector2 screenSpacePosition = new Vector2(screenSpacePositionV3.x, screenSpacePositionV3.y);
                Vector2 diff = screenSpacePosition - screenCenter;
                float percentDelta;
                // Offset from the center divided by half the screen size: on 1920x1080 a point at
                // (1440,540) gives (0.5,0), magnitude 0.5.
                Vector2 normalizedVector2 = new Vector2(diff.x / screenCenter.x, diff.y / screenCenter.y);
                percentDelta = normalizedVector2.magnitude;

                if (percentDelta > centrationRadius)
                {
                    Vector3 currentLookAt = LookAtPoint;
                    // Aims half a unit short of the point along the line from the current look-at,
                    // so the pan stops slightly before full centering.
                    Vector3 prediction = position - (position - currentLookAt).normalized * 0.5f;

                    CenterCameraOn(prediction, onComplete);
                    return;
                }
            }

            // Reached when the point is already within centrationRadius or no camera was found;
            // the callback receives false and nothing moves.
            onComplete?.Invoke(false);
        }


        #region Zoom

        /// <summary>
        /// Skipped during a stash so it doesn't fight LeanTween over the camera pose. Otherwise it
        /// places the camera back by the curve distance, reports that distance to zoom listeners
        /// every frame, and sets the pivot pitch.
        /// </summary>
        private void MatchPositionToZoomValue()
        {
            if (stashPosition != Vector3.zero || stashMovementOn)
            {
                return;
            }

            float distance = cameraZoom.zoomDistanceCurve.Evaluate(currentZoomValue);
            transform.localPosition = Vector3.back * distance;

            onCameraZoomHandler?.Invoke(distance);

            RotateForZoom();
        }

        /// <summary>
        /// Only stores the clamped value; the next Update applies it through
        /// MatchPositionToZoomValue.
        /// </summary>
        public void TryUpdateZoom(float value, InputOrigin origin)
        {
            if (states.ManualInputForbidden && origin == InputOrigin.User)
            {
                return;
            }

            currentZoomValue = Mathf.Clamp(value, minZoom, maxZoom);
        }


        #endregion //Zoom

        #region Rotation

        /// <summary>
        /// Yaws the pivot around world up; ignored during a stash.
        /// </summary>
        public void RotateBy(float value, InputOrigin origin)
        {
            if (stashPosition != Vector3.zero || stashMovementOn)
            {
                return;
            }

            if (states.ManualInputForbidden && origin == InputOrigin.User)
            {
                return;
            }

            cameraSetupTransform.Rotate(Vector3.up, value, Space.World);

            RotationAngle = cameraSetupTransform.eulerAngles.y;
        }

        /// <summary>
        /// Turns by the difference between the two normalized angles.
        /// </summary>
        public void RotateTo(float angle, InputOrigin origin)
        {
            float newAngle = angle.NormalizedAngle();

            RotateBy(newAngle - RotationAngle.NormalizedAngle(), origin);
        }


        /// <summary>
        /// Replaces only the pitch and keeps yaw and roll.
        /// </summary>
        private void RotateForZoom()
        {
            float rotationX = cameraZoom.zoomRotationCurve.Evaluate(currentZoomValue);

            Vector3 eulerAngles = cameraSetupTransform.eulerAngles;
            cameraSetupTransform.eulerAngles = new Vector3(rotationX, eulerAngles.y, eulerAngles.z);
        }

        #endregion //Rotation

        /// <summary>
        /// The tag decides which camera Unity returns as Camera.main, which
        /// GetWorldOffsetForNormalizedScreenPoint reads.
        /// </summary>
        public void SetMainCamera(bool value)
        {
            if (value)
            {
                selfCamera.tag = "MainCamera";
            }
            else
            {
                selfCamera.tag = "Untagged";
            }
        }

        /// <summary>
        /// Places the pivot where the other transform's forward ray meets y = 0 and puts the camera
        /// on the pivot's back axis at the hit distance, clamped to the zoom curve's range. With
        /// ignoreZoom, only yaw and roll are copied and the pitch comes from the zoom curve. If the
        /// ray misses the plane, nothing changes.
        /// </summary>
        public void SetCameraTransform(Transform otherTransform, bool ignoreZoom = false)
        {
            float distance;
            Ray ray = new Ray(otherTransform.position, otherTransform.forward);

            if (groundPlane.Raycast(ray, out distance))
            {
                cameraSetupTransform.position = ray.GetPoint(distance);
                // The pivot stays where it was set, not eased back to the previous target.
                PositionDelta = cameraSetupTransform.position - defaultPos;
                if (ignoreZoom)
                {
                    Vector3 euler = otherTransform.rotation.eulerAngles;
                    cameraSetupTransform.eulerAngles = new Vector3(
                        cameraZoom.zoomRotationCurve.Evaluate(currentZoomValue), euler.y, euler.z);
                }
                else
                {
                    cameraSetupTransform.rotation = otherTransform.rotation;
                }

                RotationAngle = cameraSetupTransform.eulerAngles.y;
                // Cleared so the camera looks along the pivot's forward.
                selfCamera.transform.localRotation = Quaternion.identity;
                selfCamera.transform.localPosition = new Vector3(0, 0,
                    -(ignoreZoom ? currentZoomValue : Mathf.Clamp(distance, cameraZoom.zoomDistanceCurve.Evaluate(1),
                        cameraZoom.zoomDistanceCurve.Evaluate(0))));
            }
        }

        /// <summary>
        /// Acts only when nothing is stashed, so repeated calls keep the first saved pose; time is
        /// the outgoing duration and timeOut is kept as the return duration.
        /// </summary>
        public void StashCameraTransformAndMoveTo(Vector3 pos, Vector3 rotEuler, float time, float timeOut)
        {
            if (IsAutoMoving)
            {
                return;
            }

            if (stashPosition == Vector3.zero)
            {
                stashPosition = selfCamera.transform.position;
                stashRotation = selfCamera.transform.transform.rotation.eulerAngles;
                stashTimeOut = timeOut;

                LeanTween.move(gameObject, pos, time).setOnComplete(OnMoveComplete);
                LeanTween.rotate(gameObject, rotEuler, time);

                stashMovementOn = true;
            }
        }

        /// <summary>
        /// The callback runs before the lock clears, so a listener calling UnstashIfStashed from it
        /// returns early.
        /// </summary>
        private void OnMoveComplete()
        {
            onCameraMoveCompleteCallback?.Invoke();
            stashMovementOn = false;
        }

        /// <summary>
        /// Ignored while the outgoing tween still runs. The saved pose is cleared at once, so
        /// IsCameraStashed is false during the return, while stashMovementOn stays true until the
        /// rotation tween ends.
        /// </summary>
        public void UnstashIfStashed()
        {
            if (!IsCameraStashed)
            {
                return;
            }

            if (stashMovementOn)
            {
                return;
            }

            if (stashPosition != Vector3.zero)
            {
                LeanTween.move(gameObject, stashPosition, stashTimeOut).setOnComplete(() =>
                {
                    onTransformUnstashCompleteCallback?.Invoke();
                });

                LeanTween.rotate(gameObject, stashRotation, stashTimeOut).setOnComplete(() => { stashMovementOn = false; });

                stashPosition = Vector3.zero;
                stashRotation = Vector3.zero;
                stashMovementOn = true;
            }
            else
            {
                Debug.LogError("UnstashCameraTransform : stashPosition == Vector3.zero");
            }
        }

        public event Action onMoveTransformComplete
        {
            add { onCameraMoveCompleteCallback += value; }
            remove { onCameraMoveCompleteCallback -= value; }
        }

        public event Action onTransformUnstashComplete
        {
            add { onTransformUnstashCompleteCallback += value; }
            remove { onTransformUnstashCompleteCallback -= value; }
        }

        /// <summary>
        /// Draws the pivot, the camera with its forward ray, and the pan limit as a sphere around
        /// cameraOrigin dropped to y = 0.
        /// </summary>
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(LookAtPoint, 0.05f);
            Gizmos.DrawWireSphere(transform.position, 0.05f);
            Gizmos.DrawRay(transform.position, transform.forward * 3);
            Gizmos.DrawWireSphere(new Vector3(cameraOrigin.x, 0, cameraOrigin.z), cameraMovementRadius);
        }

        /// <summary>
        /// screenPoint is normalized (0..1); returns the ground offset from that point to the
        /// screen center, so (0.5,0.5) gives zero, and a miss by either ray gives Vector3.zero.
        /// </summary>
        public Vector3 GetWorldOffsetForNormalizedScreenPoint(Vector2 screenPoint)
        {
            float dist1, dist2;
            Ray screenRay = UnityEngine.Camera.main.ScreenPointToRay(new Vector3(Screen.width * screenPoint.x,
                Screen.height * screenPoint.y, 0));
            Ray centerRay = UnityEngine.Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f,
                Screen.height * 0.5f,
                0));

            if (groundPlane.Raycast(screenRay, out dist1) && groundPlane.Raycast(centerRay, out dist2))
            {
                Vector3 screenWorldPoint = screenRay.GetPoint(dist1);
                Vector3 centerWorldPoint = centerRay.GetPoint(dist2);

                Vector3 delta = centerWorldPoint - screenWorldPoint;
                return delta;
            }

            return Vector3.zero;
        }

        private void Flush()
        {
            moveDistance = 0;
            totalMove = Vector3.zero;
        }
    }
}
