using UnityEngine;

namespace GalraLio.MyGym.Core
{
    /// <summary>
    /// Optional object of the loader scene that replaces the system clock with one moved by a set
    /// number of hours, to try time-based features without waiting. Without it the game uses
    /// RealDateTime.
    /// </summary>
    public class DateTimeProvider : MonoBehaviour, IDateTime
    {
        [SerializeField]
        private float offsetHours;

        public IDateTime DateTime => this;

        public System.DateTime UtcNow => System.DateTime.UtcNow.AddHours(offsetHours);

        public System.DateTime Now => System.DateTime.Now.AddHours(offsetHours);

        public System.DateTime MinValue => System.DateTime.MinValue;

        public System.DateTime MaxValue => System.DateTime.MaxValue;
    }
}
