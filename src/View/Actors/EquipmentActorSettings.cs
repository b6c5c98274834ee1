using System;

namespace GalraLio.MyGym.View.Actors
{
    /// <summary>
    /// Display settings the equipment presenter hands to every equipment actor it creates (set on
    /// the presenter in the scene).
    /// </summary>
    [Serializable]
    public class EquipmentActorSettings
    {
    }
}
