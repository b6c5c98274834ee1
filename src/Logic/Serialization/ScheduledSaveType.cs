namespace GalraLio.MyGym.Logic.Serialization
{
    /// <summary>
    /// When a logic component wants its change saved: at the end of this frame, or a little later
    /// so that several small changes go into one save.
    /// </summary>
    public enum ScheduledSaveType
    {
        SaveOnThisFrame,
        SaveSoon
    }
}
