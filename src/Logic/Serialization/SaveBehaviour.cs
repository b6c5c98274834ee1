namespace GalraLio.MyGym.Logic.Serialization
{
    /// <summary>
    /// Whether saving is allowed; sent together with the context that blocks or unblocks it.
    /// </summary>
    public enum SaveBehaviour
    {
        SaveEnabled,
        SaveDisabled
    }
}
