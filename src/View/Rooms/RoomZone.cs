using System;
using UnityEngine;

namespace GalraLio.MyGym.View.Rooms
{
    /// <summary>
    /// A named rectangle on a room's floor (queue places, idle areas, ...), in the room's local
    /// x/z plane; heading is the direction, in degrees, persons face when standing in it.
    /// </summary>
    [Serializable]
    public class RoomZone
    {
        public string name;

        /// <summary>
        /// Centre of the zone, local x and z.
        /// </summary>
        public Vector2 position;

        public Vector2 size;

        public float heading;

        /// <summary>
        /// A random local point inside the rectangle.
        /// </summary>
        public Vector3 GenerateRandomPointInsideZone()
        {
            return new Vector3(
                position.x + UnityEngine.Random.Range(-size.x * 0.5f, size.x * 0.5f),
                0f,
                position.y + UnityEngine.Random.Range(-size.y * 0.5f, size.y * 0.5f));
        }

        public Vector3 GenerateRandomPointInsideZone(out float angle)
        {
            angle = heading;
            return GenerateRandomPointInsideZone();
        }
    }
}
