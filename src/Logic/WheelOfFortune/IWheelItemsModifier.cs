using System.Collections.Generic;

namespace GalraLio.MyGym.Logic.WheelOfFortune
{
    /// <summary>
    /// Changes the wheel's sectors after they are built from config (an event or add-on may swap
    /// some in); gives back the list to use.
    /// </summary>
    public interface IWheelItemsModifier
    {
        List<WheelItem> Modify(List<WheelItem> items);
    }
}
