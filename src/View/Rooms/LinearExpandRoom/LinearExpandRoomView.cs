using System.Collections.Generic;
using UnityEngine;
using GalraLio.InspectorHelpers;

using GalraLio.MyGym.CustomAssets;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.View.UI.OverheadUI;

namespace GalraLio.MyGym.View.Rooms.LinearExpandRoom
{
    [DisallowMultipleComponent]
    [AddComponentMenu("Kingdom/View/Rooms/Linear Expand Room/Linear Expand Room View")]
    [RequireComponent(typeof(RoomConductor))]
    public class LinearExpandRoomView : RoomView
    {
        #region Private static fields

        /// <summary>
        /// Child object names looked up with Transform.Find; a part root or the room root must hold
        /// a direct child with exactly this name to be used.
        /// </summary>
        private static readonly string unlockLookObjectName = "unlock_look";
        private static readonly string homeLookObjectName = "home_look";

        #endregion

        #region Pivate serializable fields

        [Header("Room parts settings")]
        [SerializeField]
        protected Transform[] partRoots;

        // Policy used to set room's toggles, based on their states
        // (e.g. levels where room has already been unlocked, expand is available or complete, etc.)
        [SerializeField]
        protected MaterialsReplacementPolicy expandTogglesMaterialsReplacementPolicy;

        // Name of a material replacement policy, to use when an expand toggle is inactive.
        [SerializeField]
        protected string expandToggleInactivePolicyName;

        #endregion

        #region Private members

        // Array of linear expand toggles (will be filled at Awake).
        private LinearExpandToggle[] linearExpandToggles;

        #endregion

        #region Properties

        // Position that room view will focus when both IsHome is TRUE and default activation animation ends.
        public override Vector3 HomeFocusPosition
        {
            get
            {
                // Transform.Find searches direct children only, so a deeper "home_look" falls back
                // to the room's own position.
                var homeLookObject = transform.Find(homeLookObjectName);
                return homeLookObject != null ? homeLookObject.transform.position : transform.position;
            }
        }

        #endregion

        #region MonoBehaviour methods

        // Unity's method, called when script instance is first loaded.
        protected void Awake()
        {
            base.Awake();

            // Passing true also collects toggles on inactive children, so parts hidden before
            // Awake still get their state updated later.
            linearExpandToggles = GetComponentsInChildren<LinearExpandToggle>(true);
        }

        #endregion

        #region Room view methods

        // Called when this instance's GameObject's active state is set.
        public override void SetActiveState(bool state)
        {
            base.SetActiveState(state);

            // Update the state of all expand toggles.
            UpdateExpandToggles();

            // Update the state of all room's toggles.
            UpdateActiveRoomToggles(IsActivated);

            // Update overhead icons state.
            if (expandOverheadIcon != null && expandOverheadIcon.icon != null)
            {
                // Icons stay visible before the first expand (level 0) even when the room is not
                // activated; at higher levels they follow activation.
                expandOverheadIcon.icon.worldPositionProvider.enabled = IsActivated || expandLevel == 0;
            }
            if (expandPendingOverheadIcon != null && expandPendingOverheadIcon.icon != null)
            {
                expandPendingOverheadIcon.icon.worldPositionProvider.enabled = IsActivated || expandLevel == 0;
            }
        }

        // Called when this instance's current expand level, and therefore room's size, changes.
        public override void SetNewSize(
            int expandLevel, RoomCoordinates newSize, List<RoomBlock> unlockedBlocks, bool animate)
        {
            // Update expand icons positions.
            UpdateExpandOverheadIconsPosition(expandLevel);

            // Icons are repositioned before the base call, so anything the base does with the
            // icons already sees the newest part's attachment point.
            base.SetNewSize(expandLevel, newSize, unlockedBlocks, animate);

            // Toggles and room toggles are refreshed after the base has stored the new expand
            // level, so they pick up the new look.
            UpdateExpandToggles();
            UpdateActiveRoomToggles(IsActivated);
        }

        // Moves the camera to the 'unlock_look' point of the current room part,
        // falling back to the base implementation when there is none.
        public override void TransitionToUnlockedRoom()
        {
            // Find corresponding part with unlock_look.
            Transform currentPartRoot;
            // Level 0 uses the room root; level N uses partRoots[N-1], e.g. level 2 looks in
            // partRoots[1].
            if (expandLevel <= 0)
            {
                currentPartRoot = transform;
            }
            else
            {
                int currentPartIndex = expandLevel - 1;
                // A level beyond the configured parts yields no root and falls through to the base
                // transition.
                currentPartRoot =
                    currentPartIndex >= partRoots.Length ? null : partRoots[currentPartIndex];
            }
            if (currentPartRoot != null)
            {
                var unlockLookObject = currentPartRoot.Find(unlockLookObjectName);
                if (unlockLookObject != null)
                {
                    TransitionCameraTo(unlockLookObject.position);
                    return;
                }
            }
        

            // Base implementation.
            base.TransitionToUnlockedRoom();

        }

        // Starts expand to a new level.
        public override void StartExpand()
        {
            // Any other availability state leaves the room untouched.
            switch (expandAvailabilityState)
            {
                case ExpandAvailabilityState.ExpandAvailable:
                case ExpandAvailabilityState.ExpandPending:
                case ExpandAvailabilityState.ExpandComplete:
                {
                    // Start transition camera animation and immediately apply a new room's size.
                    if (expandLevel == 0)
                    {
                        // The first expand unlocks the room itself, so the camera transition to
                        // the room is started; later levels only request the unlock.
                        StartTransitionToRoom();
                    }
                    else
                    {
                        RequestUnlock();
                    }
                    break;
                }
            }
        }

        #endregion

        #region Private methods

        // Repositions expand overhead icon.
        private void UpdateExpandOverheadIconsPosition(int expandLevel)
        {
            // Nothing is done when neither icon has an instance, so icons that were never spawned
            // are not given position providers.
            if ((expandOverheadIcon != null && expandOverheadIcon.instance != null) ||
                (expandPendingOverheadIcon != null && expandPendingOverheadIcon.instance != null))
            {
                // Find corresponding part with icon_attach_look.
                Transform currentPartRoot;
                if (expandLevel <= 0)
                {
                    currentPartRoot = transform;
                }
                else
                {
                    int currentPartIndex = expandLevel - 1;
                    currentPartRoot =
                        currentPartIndex >= partRoots.Length ? null : partRoots[currentPartIndex];
                }
                if (currentPartRoot != null)
                {
                    // When the part has no attachment object, or the level exceeds partRoots, the
                    // code drops to hiding the icons instead of leaving them at the old part.
                    var iconAttachmentObject = currentPartRoot.Find(iconAttachmentObjectName);
                    if (iconAttachmentObject != null)
                    {
                        if (expandOverheadIcon != null && expandOverheadIcon.icon != null)
                        {
                            // The icon field is null-checked here, as in the hiding branch below.
                            expandOverheadIcon.icon.worldPositionProvider =
                                new DynamicWorldPositionProvider(iconAttachmentObject);
                            expandOverheadIcon.icon.worldPositionProvider.enabled =
                                IsActivated || expandLevel == 0;
                        }
                        if (expandPendingOverheadIcon != null && expandPendingOverheadIcon.icon != null)
                        {
                            expandPendingOverheadIcon.icon.worldPositionProvider =
                                new DynamicWorldPositionProvider(iconAttachmentObject);
                            expandPendingOverheadIcon.icon.worldPositionProvider.enabled =
                                IsActivated || expandLevel == 0;
                        }
                        // Returning skips the hiding step, which applies only when no attachment
                        // point was found.
                        return;
                    }
                }

                // Hide icons.
                if (expandOverheadIcon != null && expandOverheadIcon.icon != null &&
                    expandOverheadIcon.icon.worldPositionProvider != null)
                {
                    expandOverheadIcon.icon.worldPositionProvider.enabled = false;
                }
                if (expandPendingOverheadIcon != null && expandPendingOverheadIcon.icon != null &&
                    expandPendingOverheadIcon.icon.worldPositionProvider != null)
                {
                    expandPendingOverheadIcon.icon.worldPositionProvider.enabled = false;
                }
            }
        }

        // Hides or shows expand toggles based on the current expand level and room activation state.
        private void UpdateExpandToggles()
        {
            if (linearExpandToggles != null)
            {
                foreach (var toggle in linearExpandToggles)
                {
                    toggle.SetToggleState(
                        expandLevel, IsActivated, expandToggleInactivePolicyName,
                        expandTogglesMaterialsReplacementPolicy);
                }
            }
        }

        #endregion
    }
}
