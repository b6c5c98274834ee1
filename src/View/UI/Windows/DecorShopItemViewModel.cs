/*
 * Backs one decor entry in the shop with bindable data: a likes count, the shop item it stands
 * for, and an injected buy signal. When the buy button is bound to OnBuyClicked, the view model
 * calls HideWindow and then dispatches its Data through that signal, so the purchase is handed to
 * whoever listens.
 */
using System.Diagnostics.CodeAnalysis;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Shop.Items;
using UnityEngine;
using UnityWeld.Binding;

using DebuggerBrowsableAttribute = System.Diagnostics.DebuggerBrowsableAttribute;
using DebuggerBrowsableState = System.Diagnostics.DebuggerBrowsableState;

namespace GalraLio.MyGym.View.UI.Windows
{
    [Binding]
    [SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    public class DecorShopItemViewModel : ShopItem3DViewModel
    {
	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private TryToBuyDecorOrEquipSignal tryToBuyDecorOrEquipSignal;

	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int likes;

	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DecorShopItem data;

	    [global::Inject]
	    public TryToBuyDecorOrEquipSignal TryToBuyDecorOrEquipSignal
	    {
		    get
		    {
			    return tryToBuyDecorOrEquipSignal;
		    }
		    set
		    {
			    // Equal values are skipped, so OnPropertyChanged fires only on a real change;
			    // Likes and Data follow the same pattern.
			    if (Equals(tryToBuyDecorOrEquipSignal, value))
			    {
				    return;
			    }
			    tryToBuyDecorOrEquipSignal = value;
			    OnPropertyChanged("TryToBuyDecorOrEquipSignal");
		    }
	    }

	    [Binding]
	    public int Likes
	    {
		    get
		    {
			    return likes;
		    }
		    set
		    {
			    if (likes == value)
			    {
				    return;
			    }
			    likes = value;
			    OnPropertyChanged("Likes");
		    }
	    }
	    
	    public DecorShopItem Data
	    {
		    get
		    {
			    return data;
		    }
		    set
		    {
			    if (Equals(data, value))
			    {
				    return;
			    }
			    data = value;
			    OnPropertyChanged("Data");
		    }
	    }

        [Binding]
        public void OnBuyClicked()
        {
            // HideWindow runs before the dispatch, so the window has already been asked to hide
            // when listeners receive the item.
            HideWindow();
            TryToBuyDecorOrEquipSignal.Dispatch(Data);
            Debug.Log("Decor buy clicked");
        }
	}
}
