namespace GalraLio.MyGym.Logic.Core.Saves
{
    /// <summary>
    /// Save format version written by this build; saves of older versions are brought up to it by
    /// the converters, one version per step (the last step goes from 23 to 24).
    /// </summary>
    public static class Serialization
    {
        public const int CurrentVersion = 24;
    }
}
