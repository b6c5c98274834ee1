using UnityEngine;
using GalraLio.InspectorHelpers;

using GalraLio.MyGym.CustomAssets;

namespace GalraLio.MyGym.View.Rooms.LinearExpandRoom
{
    // Room toggle whose mode is chosen by the room's current expand level.
    [DisallowMultipleComponent]
    [AddComponentMenu("Kingdom/View/Rooms/Linear Expand Room/Linear Expand Toggle")]
    public class LinearExpandToggle : UnlockToggleBase
    {
        #region Protected serializable fields

        // Toggle modes for each expand level (the last one is used for higher levels).
        [SerializeField]
        [ReorderableList]
        protected Mode[] expandLevelsModes;

        #endregion

        #region Public methods

        // Use this method for toggling this MonoBehaviour's state.
        public void SetToggleState(
            int expandLevel, bool active, string inactiveMaterialReplacementPolicyName,
            MaterialsReplacementPolicy materialsReplacementPolicy = null)
        {
            // With no modes configured the toggle is left in whatever state it already has.
            if (expandLevelsModes != null && expandLevelsModes.Length > 0)
            {
                // Levels past the end reuse the last mode, e.g. with 3 modes levels 2, 5 and 9 all
                // use expandLevelsModes[2].
                var mode = expandLevelsModes[
                    expandLevel < expandLevelsModes.Length ? expandLevel : expandLevelsModes.Length - 1];
                SetMode(mode, active, inactiveMaterialReplacementPolicyName, materialsReplacementPolicy);
            }
        }

        #endregion
    }
}
