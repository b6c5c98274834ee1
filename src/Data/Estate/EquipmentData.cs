using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Room;

namespace GalraLio.MyGym.Data.Estate
{
    /// <summary>
    /// Saved state of one placed equipment.
    /// </summary>
    public class EquipmentData
    {
        /// <summary>
        /// No equipment (and the id of a preview that is not bought yet).
        /// </summary>
        public const int InvalidId = -1;

        public int id = InvalidId;

        public EstateType estateType;

        public RoomType roomName;

        /// <summary>
        /// Cell of the footprint's origin and the heading (quarter turns).
        /// </summary>
        public RoomCoordinates position;

        public int heading;

        public EquipmentState state;

        public int upgradeLevel;

        /// <summary>
        /// The running assembly or repair; null when none runs.
        /// </summary>
        public TimerFloat timer;

        /// <summary>
        /// The person using it or walking to it, and the exercise.
        /// </summary>
        public int occupantCharacterId = PersonData.InvalidId;

        public Exercise exercise;

        /// <summary>
        /// Exercises done since it was built or last repaired.
        /// </summary>
        public int exercisesSinceRepair;

        /// <summary>
        /// Name of the scene object of a static equipment; null for a bought one.
        /// </summary>
        public string staticEquipmentName;
    }
}
