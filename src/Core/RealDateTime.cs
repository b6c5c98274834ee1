/*
 * Implements IDateTime by forwarding every property to System.DateTime, so each read of UtcNow or
 * Now samples the clock again.
 */
namespace GalraLio.MyGym.Core
{
    /// <summary>
    /// The system clock.
    /// </summary>
    public class RealDateTime : IDateTime
    {
        public System.DateTime UtcNow => System.DateTime.UtcNow;

        /// <summary>
        /// Local time, unlike UtcNow.
        /// </summary>
        public System.DateTime Now => System.DateTime.Now;

        public System.DateTime MinValue => System.DateTime.MinValue;

        public System.DateTime MaxValue => System.DateTime.MaxValue;
    }
}
