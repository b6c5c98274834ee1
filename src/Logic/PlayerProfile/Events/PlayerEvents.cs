using GalraLio.MyGym.Core.EventSystem;

namespace GalraLio.MyGym.Logic.PlayerProfile.Events
{
    /// <summary>
    /// Raised with the new level when the player levels up.
    /// </summary>
    public class LevelUpEvent : StaticEvent<LevelUpEvent.Delegate, int>
    {
        public delegate void Delegate(int level);
    }

    /// <summary>
    /// Raised when something could not go into the full storage; showWarningFirst asks for the
    /// warning before the upgrade offer.
    /// </summary>
    public class StorageIsFull : StaticEvent<StorageIsFull.Delegate, bool>
    {
        public delegate void Delegate(bool showWarningFirst);
    }

    /// <summary>
    /// Raised after the storage's content or capacity changed, with the count stored, the
    /// capacity and their ratio.
    /// </summary>
    public class StorageUpdatedEvent : StaticEvent<StorageUpdatedEvent.Delegate, int, int, float>
    {
        public delegate void Delegate(int countTotal, int capacity, float capacityRatio);
    }
}
