using GalraLio.MyGym.Data.Room;

namespace GalraLio.MyGym.View.Rooms
{
    /// <summary>
    /// What a room's expand icon shows: nothing, an expand (or unlock) that can be bought, a
    /// running timed unlock, or a finished one waiting to be collected.
    /// </summary>
    public enum ExpandAvailabilityState
    {
        None,
        ExpandAvailable,
        ExpandPending,
        ExpandComplete
    }

    /// <summary>
    /// Why a room cannot grow now.
    /// </summary>
    public enum CannotExpandReason
    {
        /// <summary>The player's level is below the next expand's.</summary>
        InsufficientLevel,
        /// <summary>The room has reached its last size.</summary>
        AtMaxExpandLevel,
        /// <summary>Equipment mounted on the wall stands where the room would open up.</summary>
        BlockedByWallEquipment,
        /// <summary>The chosen block opens at a later level.</summary>
        AvailableAtLevel
    }

    /// <summary>
    /// How the actors of a room are shown: live in the active room, hidden, or frozen as baked
    /// meshes in a room that is not active.
    /// </summary>
    public enum DisplayMode
    {
        Passive,
        Hidden,
        Baked
    }

    public delegate void OnCannotExpandEvent(RoomType roomType, CannotExpandReason reason, System.Action onConfirm);

    /// <summary>
    /// Raised with the room and the expand stage asked for; -1 asks for the next one.
    /// </summary>
    public delegate void RoomUnlockRequest(RoomType roomType, int desiredExpandLevel);

    /// <summary>
    /// Returns whether the room may go into its expand preparation.
    /// </summary>
    public delegate bool PrepareToExpandRequest(RoomType roomType);

    public delegate void ActivateRoomRequest(RoomType roomType);

    public delegate void DeactivateRoomRequest(RoomType roomType);
}
