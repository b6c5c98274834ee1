using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Network.Messages;

namespace GalraLio.MyGym.Data.Estate.Info
{
    /// <summary>
    /// What the presentation reads of a placed equipment (the logic Equipment, or a preview of one
    /// being bought with id EquipmentData.InvalidId).
    /// </summary>
    public interface IEquipmentInfo
    {
        int id { get; }

        EstateType estateType { get; }

        RoomType roomName { get; }

        EquipmentState state { get; }

        int upgradeLevel { get; }

        bool isLocked { get; }

        /// <summary>
        /// Placed in the scene rather than bought; found there by staticEquipmentName.
        /// </summary>
        bool isStatic { get; }

        string staticEquipmentName { get; }

        /// <summary>
        /// The running assembly or repair the player can skip; null when none runs.
        /// </summary>
        ISkippable Skippable { get; }

        /// <summary>
        /// The friend's message about the last fix of this equipment, if any.
        /// </summary>
        EquipmentFixedMessage LatestFixedMessage { get; }
    }
}
