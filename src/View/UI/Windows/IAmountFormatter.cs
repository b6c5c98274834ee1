/*
 * Declares a contravariant formatter that turns any item with an amount into a string.
 */
using GalraLio.MyGym.Data.PlayerProfile;

namespace GalraLio.MyGym.View.UI.Windows
{
    public interface IAmountFormatter<in T> where T: IHasAmount
    {
        string Format(T thingToFormat);
    }
}
