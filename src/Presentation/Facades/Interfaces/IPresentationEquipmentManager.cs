using System;
using GalraLio.MyGym.Data.Estate.Info;
using GalraLio.MyGym.Logic.Estate.Facade;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.View.Actors;

namespace GalraLio.MyGym.Presentation.Facades.Interfaces
{
    /// <summary>
    /// The presenter side of the equipment manager: it shows the equipment the logic has.
    /// </summary>
    public interface IPresentationEquipmentManager : IPresenter<ILogicEquipmentManager, IPresentationEquipmentManager>, IEquipmentInteractionProvider
    {
        /// <summary>
        /// Shows an equipment at its placement: a new actor from its prefab, or for a static one
        /// the scene object of its name (which keeps its scene place when placement is invalid).
        /// </summary>
        void CreateEquipmentRequest(IEquipmentInfo equipmentInfo, EquipmentPlacement placement);

        void DestroyEquipmentRequest(int id);

        /// <summary>
        /// Refreshes the actor after a change of the equipment's state or level.
        /// </summary>
        void UpdateEquipmentRequest(int id);

        /// <summary>
        /// Lets the player place an equipment being bought (id InvalidId) or look at an existing
        /// one being unlocked; onPreviewComplete gets the chosen placement, or null when the
        /// player cancels. False when there is nothing to preview.
        /// </summary>
        bool EquipmentStartPreviewModeRequest(IEquipmentInfo equipmentInfo, Action<EquipmentPlacement?> onPreviewComplete);

        void EquipmentEndPreviewModeRequest();

        /// <summary>
        /// Current placement of the equipment's actor, null when it has none.
        /// </summary>
        EquipmentPlacement? GetEquipmentPlacement(int id);
    }
}
