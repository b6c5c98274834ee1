/*
 * Shop signals in two regions. Buy requests carry the shop item or view model concerned.
 * Completion signals carry the bought item, an int count or the in-app item.
 */
using strange.extensions.signal.impl;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.UI.Windows;

namespace GalraLio.MyGym.Core.Strange.Signals
{
    #region BuySignals
    [Implements]
    public class TryToBuyDecorOrEquipSignal : Signal<EstateShopItem> { }
    
    [Implements]
    public class EquipDecorBought : Signal<Equipment> { }
    
    [Implements]
    public class TryToBuySportEquipSignal : Signal<EstateShopItem> { }
    
    [Implements]
    public class TryToBuyInAppItem : Signal<InAppItem> { }
    
    [Implements]
    public class TryToSkipSportResourceSignal : Signal<SportResourcesShopItemViewModel> { }
    
    [Implements]
    public class TryToBuySportResourceSignal : Signal<SportResourcesShopItemViewModel> { }
    #endregion

    #region BuyCompleteSignals
    [Implements]
    public class ItemBought : Signal<ShopItem> { }
    
    [Implements]
    public class NewItemsCountUpdated : Signal<int> { }
    
    [Implements]
    public class InAppTransactionSuccessful : Signal<InAppItem> { }
    
    /// <summary>
    /// Unlike the rest of the file, this signal carries no [Implements].
    /// </summary>
    public class InAppTransactionFailed : Signal<InAppItem> { }
    #endregion
}
