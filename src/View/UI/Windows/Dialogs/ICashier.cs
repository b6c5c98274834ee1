using System.Threading.Tasks;
using GalraLio.MyGym.Logic.Shop.Items;

namespace GalraLio.MyGym.View.UI.Windows.Dialogs
{
    /// <summary>
    /// Pays for a shop item with the player's money, offering to cover a shortfall with FitBucks.
    /// </summary>
    public interface ICashier
    {
        /// <summary>
        /// True when the item was paid for and bought.
        /// </summary>
        Task<bool> TryToBuy<T>(T item, bool allowBuyForFitbucks = true) where T : ShopItem;
    }
}
