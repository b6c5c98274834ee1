using System.Collections.Generic;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Serialization;
using MyGym.Tests.Start;

namespace MyGym.Tests.Economy
{
    internal static class SavedGym
    {
        /// <summary>
        /// The player's gym holds this equipment besides what it has (as its save holds it): the
        /// game saves, and the app is started again on that save.
        /// </summary>
        public static void WithEquipment(StartedGame game, params EquipmentData[] equipment)
        {
            ((IPersistent<EquipmentSaveModel>) game.Get<IEquipmentManager>()).Deserialize(new EquipmentSaveModel
            {
                Equipments = new List<EquipmentData>(equipment)
            });
            game.ComeBack();
        }
    }
}
