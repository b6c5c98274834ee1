using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.View.Rooms.BlockGridRoom;
using UnityEngine;

namespace GalraLio.MyGym.View.Actors
{
    /// <summary>
    /// Where an equipment stands in its room: the cell of its footprint's origin and its heading
    /// in quarter turns (any integer; taken modulo 4). An invalid position means no place.
    /// </summary>
    public class EquipmentPlacement
    {
        public EquipmentPlacement(int x, int y, int heading) : this(new RoomCoordinates(x, y), heading)
        {
        }

        public EquipmentPlacement(RoomCoordinates position, int heading, int equipmentId = EquipmentData.InvalidId)
        {
            Position = position;
            Heading = heading;
            EquipmentId = equipmentId;
        }

        public static EquipmentPlacement Invalid => new EquipmentPlacement(RoomCoordinates.InvalidPosition, 0);

        public RoomCoordinates Position { get; }

        public RoomCoordinates Coordinates => Position;

        public int Heading { get; }

        /// <summary>
        /// The equipment this placement belongs to, InvalidId when it is only a candidate place.
        /// </summary>
        public int EquipmentId { get; }

        public EquipmentDirection Direction => (EquipmentDirection)(((Heading % 4) + 4) % 4);

        /// <summary>
        /// A copy that does not change with the actor's later moves.
        /// </summary>
        public EquipmentPlacement Snapshot => new EquipmentPlacement(Position, Heading, EquipmentId);

        public bool IsValid()
        {
            return Position.IsValid;
        }

        /// <summary>
        /// The shift of the model from its footprint centre, turned with the heading (a quarter
        /// turn clockwise per step, seen from above).
        /// </summary>
        public static Vector3 GetShiftRotated(Vector3 shift, int heading)
        {
            return Quaternion.Euler(0f, 90f * heading, 0f) * shift;
        }

        public override string ToString()
        {
            return $"{Position} heading {Heading}";
        }
    }
}
