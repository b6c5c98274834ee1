/*
 * Converts between logical room coordinates (cells on the x/z plane) and local world positions by
 * scaling x and z by cellSize, negated on flipped axes, with y unchanged. Update must run before
 * any conversion; until then the cached scales are zero and every result is zero. Floor variants
 * give the cell that contains a point, and Rounded variants give the nearest whole coordinate.
 * Align variants treat the position as the center of an orientedSize footprint and return its
 * lowest cell, while the From methods go back to positions. Vector2 overloads treat the vector's y
 * as the z axis.
 */
using System;
using GalraLio.MyGym.Data.Room;
using UnityEngine;

namespace GalraLio.MyGym.View.Rooms
{
    [Serializable]
    public struct CoordsMapper
    {
        /// <summary>
        /// Used by Update whenever cellSize is zero or negative.
        /// </summary>
        public static readonly float defaultCellSize = 0.1f;

        [Range(0.01f, 10.0f)] public float cellSize;
        public bool flipX;
        public bool flipY;

        /// <summary>
        /// Cached by Update; the inverse vectors hold one over each component.
        /// </summary>
        private Vector3 roomCoordsScale;
        private Vector2 roomCoordsScale2;
        private Vector3 invRoomCoordsScale;
        private Vector2 invRoomCoordsScale2;

        public void Update(bool force)
        {
            if (cellSize <= 0.0f)
            {
                // Writes the fallback into the serialized field itself.
                cellSize = defaultCellSize;
            }

            // Without force, the scales are computed only while still zero, so changing cellSize
            // or the flips later needs force set to true.
            if (force || roomCoordsScale == Vector3.zero)
            {
                // Y scale stays 1; for example, cellSize 0.5 with flipX gives (-0.5, 1, 0.5).
                roomCoordsScale = new Vector3(cellSize * (flipX ? -1f : 1f), 1, cellSize * (flipY ? -1f : 1f));
                roomCoordsScale2 = new Vector2(roomCoordsScale.x, roomCoordsScale.z);

                // Zero components get a zero inverse instead of dividing; for example, -0.5 gives
                // -2.
                invRoomCoordsScale =
                    new Vector3(roomCoordsScale.x == 0 ? 0 : 1.0f / roomCoordsScale.x, roomCoordsScale.y == 0 ? 0 : 1.0f / roomCoordsScale.y, roomCoordsScale.z == 0 ? 0 : 1.0f / roomCoordsScale.z);
                invRoomCoordsScale2 = new Vector2(invRoomCoordsScale.x, invRoomCoordsScale.z);
            }
        }

        public Vector3 ConvertPositionFromLogic(Vector3 posInLogicScale)
        {
            return Vector3.Scale(posInLogicScale, roomCoordsScale);
        }

        public Vector2 ConvertPositionFromLogic(Vector2 posInLogicScale)
        {
            return Vector2.Scale(posInLogicScale, roomCoordsScale2);
        }

        public Vector3 ConvertPositionToLogic(Vector3 posInWorldScale)
        {
            return Vector3.Scale(posInWorldScale, invRoomCoordsScale);
        }

        public Vector2 ConvertPositionToLogic(Vector2 posInWorldScale)
        {
            return Vector2.Scale(posInWorldScale, invRoomCoordsScale2);
        }

        public RoomCoordinates ConvertPositionToRoomCoordinates(Vector2 localPosInWorldScale)
        {
            var cellLogicPos = Vector2.Scale(invRoomCoordsScale2, localPosInWorldScale);
            // Floors, so with cellSize 0.1, x 0.25 gives cell 2 and x -0.05 gives cell -1.
            return new RoomCoordinates(Mathf.FloorToInt(cellLogicPos.x), Mathf.FloorToInt(cellLogicPos.y));
        }

        public RoomCoordinates ConvertPositionToRoomCoordinatesRounded(Vector2 localPosInWorldScale)
        {
            var cellLogicPos = Vector2.Scale(invRoomCoordsScale2, localPosInWorldScale);
            return new RoomCoordinates(Mathf.RoundToInt(cellLogicPos.x), Mathf.RoundToInt(cellLogicPos.y));
        }
        
        public RoomCoordinates ConvertPositionToRoomCoordinates(Vector3 localPosInWorldScale)
        {
            var cellLogicPos = Vector3.Scale(invRoomCoordsScale, localPosInWorldScale);
            // Reads x and z and ignores height.
            return new RoomCoordinates(Mathf.FloorToInt(cellLogicPos.x), Mathf.FloorToInt(cellLogicPos.z));
        }

        public RoomCoordinates ConvertPositionToRoomCoordinatesRounded(Vector3 localPosInWorldScale)
        {
            var cellLogicPos = Vector3.Scale(invRoomCoordsScale, localPosInWorldScale);
            return new RoomCoordinates(Mathf.RoundToInt(cellLogicPos.x), Mathf.RoundToInt(cellLogicPos.z));
        }

        public RoomCoordinates AlignPositionToRoomCoordinates(Vector2 localPosInWorldScale, RoomCoordinates orientedSize)
        {
            var cellLogicPos = Vector2.Scale(invRoomCoordsScale2, localPosInWorldScale);
            // Subtracts half the footprint to get from its center to its lowest cell; for example,
            // logical (5,5) with size (2,3) floors (4, 3.5) to (4,3).
            return new RoomCoordinates(Mathf.FloorToInt(cellLogicPos.x - orientedSize.x * 0.5f), Mathf.FloorToInt(cellLogicPos.y - orientedSize.y * 0.5f));
        }

        public RoomCoordinates AlignPositionToRoomCoordinates(Vector2 localPosInWorldScale, RoomCoordinates orientedSize, Vector3 shift)
        {
            var cellLogicPos = Vector2.Scale(invRoomCoordsScale2, localPosInWorldScale);
            // Shift is in logical cells; its x and z are subtracted and its y is ignored.
            return new RoomCoordinates(Mathf.FloorToInt(cellLogicPos.x - orientedSize.x * 0.5f - shift.x), Mathf.FloorToInt(cellLogicPos.y - orientedSize.y * 0.5f - shift.z));
        }
        
        public RoomCoordinates AlignPositionToRoomCoordinatesRounded(Vector2 localPosInWorldScale, RoomCoordinates orientedSize)
        {
            var cellLogicPos = Vector2.Scale(invRoomCoordsScale2, localPosInWorldScale);
            return new RoomCoordinates(Mathf.RoundToInt(cellLogicPos.x - orientedSize.x * 0.5f), Mathf.RoundToInt(cellLogicPos.y - orientedSize.y * 0.5f));
        }

        public RoomCoordinates AlignPositionToRoomCoordinatesRounded(Vector2 localPosInWorldScale, RoomCoordinates orientedSize, Vector3 shift)
        {
            var cellLogicPos = Vector2.Scale(invRoomCoordsScale2, localPosInWorldScale);
            return new RoomCoordinates(Mathf.RoundToInt(cellLogicPos.x - orientedSize.x * 0.5f - shift.x), Mathf.RoundToInt(cellLogicPos.y - orientedSize.y * 0.5f - shift.z));
        }

        public RoomCoordinates AlignPositionToRoomCoordinates(Vector3 localPosInWorldScale, RoomCoordinates orientedSize)
        {
            var cellLogicPos = Vector3.Scale(invRoomCoordsScale, localPosInWorldScale);
            // orientedSize.y applies to the z axis.
            return new RoomCoordinates(Mathf.FloorToInt(cellLogicPos.x - orientedSize.x * 0.5f), Mathf.FloorToInt(cellLogicPos.z - orientedSize.y * 0.5f));
        }

        public RoomCoordinates AlignPositionToRoomCoordinates(Vector3 localPosInWorldScale, RoomCoordinates orientedSize, Vector3 shift)
        {
            var cellLogicPos = Vector3.Scale(invRoomCoordsScale, localPosInWorldScale);
            return new RoomCoordinates(Mathf.FloorToInt(cellLogicPos.x - orientedSize.x * 0.5f - shift.x), Mathf.FloorToInt(cellLogicPos.z - orientedSize.y * 0.5f - shift.z));
        }
        
        public RoomCoordinates AlignPositionToRoomCoordinatesRounded(Vector3 localPosInWorldScale, RoomCoordinates orientedSize)
        {
            var cellLogicPos = Vector3.Scale(invRoomCoordsScale, localPosInWorldScale);
            return new RoomCoordinates(Mathf.RoundToInt(cellLogicPos.x - orientedSize.x * 0.5f), Mathf.RoundToInt(cellLogicPos.z - orientedSize.y * 0.5f));
        }

        public RoomCoordinates AlignPositionToRoomCoordinatesRounded(Vector3 localPosInWorldScale, RoomCoordinates orientedSize, Vector3 shift)
        {
            var cellLogicPos = Vector3.Scale(invRoomCoordsScale, localPosInWorldScale);
            return new RoomCoordinates(Mathf.RoundToInt(cellLogicPos.x - orientedSize.x * 0.5f - shift.x), Mathf.RoundToInt(cellLogicPos.z - orientedSize.y * 0.5f - shift.z));
        }

        public Vector3 ConvertPositionFromRoomCooordinates(RoomCoordinates cellCoords)
        {
            // Gives the cell's corner, at height 0.
            var posIn = new Vector3(cellCoords.x, 0, cellCoords.y);
            return Vector3.Scale(roomCoordsScale, posIn);
        }

        public Vector2 ConvertPosition2DFromRoomCooordinates(RoomCoordinates cellCoords)
        {
            var posIn = new Vector2(cellCoords.x, cellCoords.y);
            return Vector2.Scale(roomCoordsScale2, posIn);
        }

        public Vector3 AlignPositionFromCellCooordinates(RoomCoordinates cellCoords, RoomCoordinates orientedSize)
        {
            // Gives the footprint's center, the inverse of Align; cell (4,3) with size (2,3) gives
            // logical (5, 0, 4.5) before scaling.
            var posIn = new Vector3(cellCoords.x + orientedSize.x * 0.5f, 0, cellCoords.y + orientedSize.y * 0.5f);
            return Vector3.Scale(roomCoordsScale, posIn);
        }

        public Vector3 AlignPositionFromRoomCooordinates(RoomCoordinates cellCoords, RoomCoordinates orientedSize, Vector3 shift)
        {
            // shift.y becomes the height and is scaled by 1.
            var posIn = new Vector3(cellCoords.x + orientedSize.x * 0.5f + shift.x, shift.y, cellCoords.y + orientedSize.y * 0.5f + shift.z);
            return Vector3.Scale(roomCoordsScale, posIn);
        }
    }

    /// <summary>
    /// Search settings whose None value is the all-default struct.
    /// </summary>
    public struct FindPlacementOptions
    {
        public static FindPlacementOptions None => default;

        public RoomCoordinates? StartingSearchPosition;
        public int InitialHeading;
        public bool NoRotate;
        public bool NoObjectsCollisions;
    }
}
