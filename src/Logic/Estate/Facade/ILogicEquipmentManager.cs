using GalraLio.MyGym.Data.Estate.Upgrades;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Network.Messages;
using GalraLio.MyGym.Presentation.Facades.Interfaces;

namespace GalraLio.MyGym.Logic.Estate.Facade
{
    /// <summary>
    /// The equipment manager as its presenter and the network messages use it.
    /// </summary>
    public interface ILogicEquipmentManager : IEquipmentManager, ILogic<ILogicEquipmentManager, IPresentationEquipmentManager>
    {
        int selectedEquipmentId { get; }

        /// <summary>
        /// InvalidId when no equipment is being edited.
        /// </summary>
        int editingEquipmentId { get; }

        /// <summary>
        /// Same as FindEquipment.
        /// </summary>
        Equipment FindEquipmentById(int id);

        /// <summary>
        /// Whether the player may move the equipment (bought, not static, not busy).
        /// </summary>
        bool IsEditableEquipment(int id);

        /// <summary>
        /// Starts editing the equipment, or ends editing for InvalidId; false when it cannot be.
        /// </summary>
        bool EditEquipmentRequest(int id);

        /// <summary>
        /// What selling the equipment gives back, null when it cannot be sold.
        /// </summary>
        ICurrency GetSellPrice(int id);

        void SellEditedEquipment();

        /// <summary>
        /// The selected person starts the exercise of that index on the equipment.
        /// </summary>
        void UseEquipmentRequest(int equipmentId, int characterId, int exerciseIndex);

        /// <summary>
        /// The player collects a finished assembly: the equipment becomes ready.
        /// </summary>
        void ConfirmAssemblyCompleteRequest(int id);

        /// <summary>
        /// The player collects the fix a friend made.
        /// </summary>
        void ConfirmEquipmentFixing(int id);

        /// <summary>
        /// The player taps a locked static equipment: it is offered for unlocking.
        /// </summary>
        void UnlockEquipmentRequest(int id);

        UpgradeAvailabilityState GetEquipmentUpgradeInfo(int id, out EquipmentUpgradeInfo currentLevelInfo, out EquipmentUpgradeInfo nextLevelInfo);

        /// <summary>
        /// Pays the next level's price and raises the equipment's level; withBucks covers what is
        /// missing with FitBucks.
        /// </summary>
        bool UpgradeEquipment(int id, bool withBucks = false);

        void OnEquipmentFixedByFriend(EquipmentFixedMessage message);
    }
}
