/*
 * An unlock toggle that chooses between two inspector modes by unlock state and passes the chosen
 * mode to the base SetMode with the activity flag and material policy.
 */
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.CustomAssets;
using UnityEngine;

namespace GalraLio.MyGym.View.Rooms.FixedSizeRoom
{
    [DisallowMultipleComponent]
    [AddComponentMenu("Kingdom/View/Rooms/Fixed Size Room/Fixed Size Unlock Toggle")]
    public class FixedSizeUnlockToggle : UnlockToggleBase
    {
        [SerializeField] protected Mode lockedMode;
        [SerializeField] protected Mode unlockedMode;

        /// <summary>
        /// The material policy is optional and is passed through as null when omitted.
        /// </summary>
        public void SetToggleState(bool unlocked, bool active, string inactiveMaterialReplacementPolicyName, MaterialsReplacementPolicy materialsReplacementPolicy = null)
        {
            var mode = unlocked ? unlockedMode : lockedMode;
            SetMode(mode, active, inactiveMaterialReplacementPolicyName, materialsReplacementPolicy);
        }
    }
}
