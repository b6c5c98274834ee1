namespace GalraLio.MyGym.Logic.Serialization
{
    /// <summary>
    /// Load order of persistents, declared in that order: Tutorial loads first, Low last.
    /// </summary>
    public enum Priority
    {
        Tutorial,
        High,
        Simple,
        Low
    }
}
