using System;
using System.Collections.Generic;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Common.SkipLogic.Settings;

namespace GalraLio.MyGym.Logic.Estate
{
    /// <summary>
    /// The equipment of the gym as the rest of the logic sees it.
    /// </summary>
    public interface IEquipmentManager
    {
        /// <summary>
        /// Every placed (and static) equipment by id.
        /// </summary>
        Dictionary<int, Equipment> equipment { get; }

        /// <summary>
        /// Null when there is none with that id.
        /// </summary>
        Equipment FindEquipment(int id);

        /// <summary>
        /// Id of a locked static equipment of that estate type in the room, null when there is
        /// none left to unlock.
        /// </summary>
        int? FindAvailableLockedStaticEquipment(RoomType roomType, int estateTypeId);

        /// <summary>
        /// Id of the static equipment placed in a room under that id; InvalidId when it is not
        /// one.
        /// </summary>
        int FindStaticEquipmentInRoom(int equipmentId);

        /// <summary>
        /// Counts the equipment of an estate type (any type for a negative id), optionally of a
        /// subtype, in a room, passing a filter, and in one of the given states (any state when
        /// none are given).
        /// </summary>
        int GetEquipmentsCount(int estateTypeId, EstateType.Subtype? subtype = null, RoomType? roomType = null,
            Func<Equipment, bool> filter = null, params EquipmentState[] states);

        int maxSameEquipmentCount { get; }

        /// <summary>
        /// Whether the club has room for one more equipment of the estate type.
        /// </summary>
        bool IsCanBuyThis(int estateTypeId);

        /// <summary>
        /// The club size in cells that one more equipment of the estate type needs.
        /// </summary>
        int SquareNeedForThis(int estateTypeId);

        ISkipSettings AssemblySkipSettings { get; }

        ISkipSettings RepairSkipSettings { get; }

        bool isInEditMode { get; }

        /// <summary>
        /// Whether the player may move, rotate and sell equipment (a tutorial turns it off).
        /// </summary>
        bool canEditEquip { get; set; }

        /// <summary>
        /// Selects the equipment with that id; InvalidId deselects.
        /// </summary>
        void SelectEquipmentRequest(int id);

        /// <summary>
        /// While off, tapping equipment does not select it.
        /// </summary>
        void SetEquipmentSelectionMode(bool enabled);
    }
}
