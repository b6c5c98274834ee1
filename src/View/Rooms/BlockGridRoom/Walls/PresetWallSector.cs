/*
 * A wall sector placed by hand in the scene, whose Id comes wholly from inspector fields instead
 * of InitWith. This lets saved block sprites find it by the room block set here.
 */
using JetBrains.Annotations;
using GalraLio.MyGym.Data.Room;
using GalraLio.Shared.Utils;
using UnityEngine;

namespace GalraLio.MyGym.View.Rooms.BlockGridRoom.Walls
{
    public class PresetWallSector : WallSector
    {
        [SerializeField, EditorAssigned] private Rotation rotation;
        [SerializeField, EditorAssigned] private BorderType borderType;
        [SerializeField, EditorAssigned] private int roomBlockX;
        [SerializeField, EditorAssigned] private int roomBlockY;

        /// <summary>
        /// Built fresh on each read; Number comes from the base class's inspector field.
        /// </summary>
        public override WallSectorId Id => new WallSectorId
        {
            Number = number,
            Type = borderType,
            Rotation = rotation,
            RoomBlock = new RoomCoordinates(roomBlockX, roomBlockY)
        };
    }
}
