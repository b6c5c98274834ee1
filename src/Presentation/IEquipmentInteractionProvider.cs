using System;
using GalraLio.MyGym.Data.Estate.Info;
using GalraLio.MyGym.View.Actors;

namespace GalraLio.MyGym.Presentation
{
    /// <summary>
    /// What other presenters use of the equipment presenter: the actors by equipment id, the
    /// selection and the edit mode.
    /// </summary>
    public interface IEquipmentInteractionProvider
    {
        event Action<int, IEquipmentInfo> onEquipmentSelected;

        event Action<int> onEquipmentDeselected;

        /// <summary>
        /// Raised with the id of an equipment whose actor was removed.
        /// </summary>
        event Action<int> onEquipmentDestroyed;

        /// <summary>
        /// EquipmentData.InvalidId when nothing is selected.
        /// </summary>
        int selectedEquipmentId { get; }

        bool isInEditMode { get; }

        /// <summary>
        /// Null when there is no actor for the id.
        /// </summary>
        IEquipmentActor GetEquipmentActor(int equipmentId);

        void SelectEquipmentRequest(int equipmentId, bool allowDeselectionIfSelected);

        void DeselectEquipmentRequest();

        void DeselectEquipmentIfSelectedRequest(int equipmentId);
    }
}
