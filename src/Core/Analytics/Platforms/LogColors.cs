namespace GalraLio.MyGym.Core.Analytics.Platforms
{
    /// <summary>
    /// Colour names for the analytics log lines.
    /// </summary>
    public static class LogColors
    {
        public const string fuchsia = "fuchsia";
    }
}
