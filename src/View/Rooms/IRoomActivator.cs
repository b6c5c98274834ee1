namespace GalraLio.MyGym.View.Rooms
{
    /// <summary>
    /// Switches a room view on and off (RoomActivator keeps the state while the global view hides
    /// the room).
    /// </summary>
    public interface IRoomActivator
    {
        void SetActiveState(bool active);
    }

    /// <summary>
    /// Marks a view whose activation and deactivation can be watched through its events.
    /// </summary>
    public interface IActivateDeactiavateWatchable
    {
    }
}
