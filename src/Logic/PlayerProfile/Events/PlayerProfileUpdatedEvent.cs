using GalraLio.MyGym.Core.EventSystem;

namespace GalraLio.MyGym.Logic.PlayerProfile.Events
{
    /// <summary>
    /// Raised whenever the player's level, experience, fitness points or balances change.
    /// </summary>
    public class PlayerProfileUpdatedEvent : StaticEvent<PlayerProfileUpdatedEvent.Delegate>
    {
        public delegate void Delegate();
    }
}
