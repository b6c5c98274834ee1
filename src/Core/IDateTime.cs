namespace GalraLio.MyGym.Core
{
    /// <summary>
    /// The clock the game reads; bound once in the app context so that a test clock can stand in
    /// for the real one.
    /// </summary>
    public interface IDateTime
    {
        System.DateTime UtcNow { get; }

        System.DateTime Now { get; }

        System.DateTime MinValue { get; }

        System.DateTime MaxValue { get; }
    }
}
