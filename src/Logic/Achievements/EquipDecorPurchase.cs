using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Data.Estate;

namespace GalraLio.MyGym.Logic.Achievements
{
    /// <summary>
    /// Raised when equipment or decor is bought in the shop; carries its estate type.
    /// </summary>
    public class EquipDecorPurchase : StaticEvent<EquipDecorPurchase.Delegate, EstateType>
    {
        public delegate void Delegate(EstateType estateType);
    }
}
