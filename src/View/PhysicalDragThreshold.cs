using UnityEngine;
using UnityEngine.EventSystems;

namespace GalraLio.MyGym.View
{
    /// <summary>
    /// Component that sets UI drag threshold for specified eventsystem
    /// using physical distance on device.
    /// </summary>
    [DisallowMultipleComponent]
    [AddComponentMenu("Kingdom/View/Physical Drag Threshold")]
    public class PhysicalDragThreshold : MonoBehaviour
    {
        private static readonly float inchToCm = 2.54f;

        /// <summary>
        /// EventSystem UI to set drag threshold for.
        /// </summary>
        [SerializeField]
        private EventSystem eventSystem;

        /// <summary>
        /// Drag threshold in centimeters.
        /// </summary>
        [SerializeField]
        private float dragThresholdCM = 0.5f;

        /// <summary>
        /// Overrides Unity callback.
        /// </summary>
        void Start()
        {
            if (eventSystem == null) {
                eventSystem = GetComponent<EventSystem>();
            }

            SetDragThreshold();
        }

        /// <summary>
        /// Sets eventsystem drag threshold value from the one component specifies.
        /// </summary>
        private void SetDragThreshold()
        {
            if (eventSystem != null) {
                // Converts centimetres to pixels: 0.5 cm at 326 dpi gives about 64 px. Screen.dpi
                // is 0 when unknown, so the existing threshold is kept as a lower bound.
                eventSystem.pixelDragThreshold = Mathf.Max(eventSystem.pixelDragThreshold, (int)(dragThresholdCM * Screen.dpi / inchToCm));
            }
        }
    }
}
