/*
 * Backs one interior entry in the shop: its id, its ownership, which preview to show, and the shop
 * item. ShowPrice and ShowFloorPreview are computed, so the IsOwned and ShowWallPreview setters
 * raise change notices for them too.
 */
using System.Diagnostics.CodeAnalysis;
using GalraLio.MyGym.Logic.Shop.Items;
using UnityWeld.Binding;

using DebuggerBrowsableAttribute = System.Diagnostics.DebuggerBrowsableAttribute;
using DebuggerBrowsableState = System.Diagnostics.DebuggerBrowsableState;

namespace GalraLio.MyGym.View.UI.Windows
{
    [Binding]
    [SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    public class InteriorShopItemViewModel : ShopItemViewModel
    {
	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int interiorId;

	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isOwned;

	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool showWallPreview;

	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private InteriorShopItem data;

	    [Binding]
	    public int InteriorId
	    {
		    get
		    {
			    return interiorId;
		    }
		    set
		    {
			    if (interiorId == value)
			    {
				    return;
			    }
			    interiorId = value;
			    OnPropertyChanged("InteriorId");
		    }
	    }
	    
	    [Binding]
	    public bool IsOwned {
		    get
		    {
			    return isOwned;
		    }
		    set
		    {
			    if (isOwned == value)
			    {
				    return;
			    }
			    isOwned = value;
			    OnPropertyChanged("ShowPrice");
			    OnPropertyChanged("IsOwned");
		    }
	    }
	    
	    [Binding]
	    public bool ShowPrice => !IsLocked && !IsOwned;

	    [Binding]
	    public bool ShowWallPreview
	    {
		    get
		    {
			    return showWallPreview;
		    }
		    set
		    {
			    if (showWallPreview == value)
			    {
				    return;
			    }
			    showWallPreview = value;
			    OnPropertyChanged("ShowFloorPreview");
			    OnPropertyChanged("ShowWallPreview");
		    }
	    }
	    
	    [Binding]
	    public bool ShowFloorPreview => !ShowWallPreview;

	    public InteriorShopItem Data
	    {
		    get
		    {
			    return data;
		    }
		    set
		    {
			    // Equals on the item decides whether Data changed; an equal item leaves the field
			    // alone and raises no notice.
			    if (Equals(data, value))
			    {
				    return;
			    }
			    data = value;
			    OnPropertyChanged("Data");
		    }
	    }
	}
}
