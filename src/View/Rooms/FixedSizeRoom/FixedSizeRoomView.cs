/*
 * A room view that treats any expandLevel above 0 as unlocked and pushes that state to its unlock
 * toggles whenever activation or size changes. The toggles are collected once in Awake, including
 * inactive ones, and each receives the unlock flag, IsActivated, and the inspector policy name and
 * material policy. Expanding only starts a transition into the room while expandLevel is 0.
 * HomeFocusPosition uses a direct child named "home_look" if one exists, otherwise the room's own
 * position.
 */
using System.Collections.Generic;
using GalraLio.MyGym.CustomAssets;
using GalraLio.MyGym.Data.Room;
using UnityEngine;

namespace GalraLio.MyGym.View.Rooms.FixedSizeRoom
{
    [AddComponentMenu("Kingdom/View/Rooms/Fixed Size Room/Fixed Size Room View")]
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RoomConductor))]
    public class FixedSizeRoomView : RoomView
    {
        [SerializeField] protected MaterialsReplacementPolicy unlockTogglesMaterialsReplacementPolicy;
        [SerializeField] protected string unlockToggleInactivePolicyName;
        
        private static readonly string homeLookObjectName = "home_look";

        private FixedSizeUnlockToggle[] fixedSizeUnlockToggles;

        public override Vector3 HomeFocusPosition {
            get
            {
                var lookObjectTransform = transform.Find(homeLookObjectName);
                return lookObjectTransform != null ? lookObjectTransform.transform.position : transform.position;
            }
        }
        
        /// <summary>
        /// Hides the base Awake and calls it first; toggles added after Awake are not picked up.
        /// </summary>
        protected new void Awake()
        {
            base.Awake();
            fixedSizeUnlockToggles = GetComponentsInChildren<FixedSizeUnlockToggle>(true);
        }
        
        public override void SetActiveState(bool state)
        {
            base.SetActiveState(state);
            // Toggles are refreshed after the base call, reading expandLevel and IsActivated as
            // they stand then.
            UpdateUnlockToggles();
            UpdateActiveRoomToggles(IsActivated);
        }

        public override void SetNewSize(int expandLevel, RoomCoordinates newSize, List<RoomBlock> unlockedBlocks, bool animate)
        {
            base.SetNewSize(expandLevel, newSize, unlockedBlocks, animate);
            UpdateUnlockToggles();
            UpdateActiveRoomToggles(IsActivated);
        }

        public override void StartExpand()
        {
            // Any of these three states with expandLevel 0 starts the transition; every other case
            // does nothing.
            switch (expandAvailabilityState)
            {
                case ExpandAvailabilityState.ExpandAvailable:
                case ExpandAvailabilityState.ExpandPending:
                case ExpandAvailabilityState.ExpandComplete:
                {
                    if (expandLevel == 0)
                    {
                        StartTransitionToRoom();
                    }

                    break;
                }
            }
        }

        private void UpdateUnlockToggles()
        {
            // Null only until Awake has run.
            if (fixedSizeUnlockToggles != null)
            {
                foreach (var fixedSizeUnlockToggle in fixedSizeUnlockToggles)
                {
                    fixedSizeUnlockToggle.SetToggleState(expandLevel > 0, IsActivated, unlockToggleInactivePolicyName, unlockTogglesMaterialsReplacementPolicy);
                }
            }
        }
    }
}
