using System.Collections.Generic;

namespace GalraLio.MyGym.Logic.WheelOfFortune
{
    /// <summary>
    /// Gives the sectors of the wheel of fortune for a new spin round.
    /// </summary>
    public interface IWheelItemsProvider
    {
        List<WheelItem> GetItems();
    }
}
