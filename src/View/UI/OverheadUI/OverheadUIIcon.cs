using UnityEngine;

namespace GalraLio.MyGym.View.UI.OverheadUI
{
    /// <summary>
    /// An icon on the overhead canvas that stands over a point of the world. OverheadUIManager
    /// moves it each frame to the screen point of its world position provider and orders the icons
    /// so that front icons, then higher sorting layers, then nearer icons are drawn on top.
    /// </summary>
    [DisallowMultipleComponent]
    public class OverheadUIIcon : MonoBehaviour, IIconManage
    {
        /// <summary>Layer the manager can show or hide as a group (see OverheadUIManager).</summary>
        public int sortingLayer;

        /// <summary>Shift on the screen from the point of the provider, in pixels.</summary>
        public Vector2 screenPositionShift;

        /// <summary>A front icon is drawn over every icon that is not.</summary>
        public bool FrontIcon;

        private IWorldPositionProvider provider;
        private bool positioned;
        private float autoHideLeft;
        private float autoHide;

        public IWorldPositionProvider worldPositionProvider
        {
            get { return provider; }
            set
            {
                provider = value;
                positioned = false;
            }
        }

        /// <summary>
        /// Seconds after which the shown icon hides itself; zero keeps it. Counting starts when the
        /// delay is set and again each time the icon is shown.
        /// </summary>
        public float autoHideDelay
        {
            get { return autoHide; }
            set
            {
                autoHide = value;
                autoHideLeft = value;
            }
        }

        public bool IsVisible
        {
            get { return gameObject.activeSelf && provider != null && provider.enabled; }
        }

        public int SortingLayer
        {
            get { return sortingLayer; }
        }

        public Transform Transform
        {
            get { return transform; }
        }

        /// <summary>
        /// An icon made at the scene's root (a zone sign its anchor instantiates) moves onto the
        /// overhead canvas, where the manager places it.
        /// </summary>
        private void Awake()
        {
            if (transform.parent == null && OverheadUIManager.instance != null)
                transform.SetParent(OverheadUIManager.instance.transform, false);
        }

        private void OnEnable()
        {
            autoHideLeft = autoHide;
            positioned = false;
        }

        private void Update()
        {
            if (autoHide <= 0f)
                return;

            autoHideLeft -= Time.deltaTime;
            if (autoHideLeft <= 0f)
                gameObject.SetActive(false);
        }

        /// <summary>
        /// Moves the icon to the screen point of the provider's world position. The point is read
        /// again only when asked (the camera moved), when the provider allows updates or when the
        /// icon has not been placed yet. Returns false when there is nothing to follow.
        /// </summary>
        public bool UpdatePositionAndScale(Camera mainCamera, Camera canvasWorldCamera, bool forceUpdate, bool allowScale, ZoomSettings zoomSettings)
        {
            if (provider == null)
                return false;

            if (positioned && !forceUpdate && !provider.allowUpdate)
                return true;

            Vector3 screenPoint = mainCamera.WorldToScreenPoint(provider.GetWorldPosition());
            Vector2 shift = screenPositionShift;
            var fixedProvider = provider as FixedWorldPositionProvider;
            if (fixedProvider != null && fixedProvider.inverted)
                shift.y = -shift.y;

            screenPoint.x += shift.x;
            screenPoint.y += shift.y;

            if (canvasWorldCamera == null)
            {
                // An overlay canvas is laid out in pixels; z keeps the depth in front of the camera.
                transform.position = screenPoint;
            }
            else
            {
                Vector3 onCanvas = canvasWorldCamera.ScreenToWorldPoint(screenPoint);
                transform.position = new Vector3(onCanvas.x, onCanvas.y, screenPoint.z);
            }

            positioned = true;
            return true;
        }

        public int Compare(IIconManage x, IIconManage y)
        {
            var a = x as OverheadUIIcon;
            var b = y as OverheadUIIcon;
            if (a != null && b != null && a.FrontIcon != b.FrontIcon)
                return a.FrontIcon ? 1 : -1;

            if (x.SortingLayer != y.SortingLayer)
                return x.SortingLayer.CompareTo(y.SortingLayer);

            // The farther icon comes first, so the nearer one is drawn over it.
            return y.Transform.position.z.CompareTo(x.Transform.position.z);
        }
    }
}
