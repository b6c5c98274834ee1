/*
 * Backs one equipment entry in the shop: exercise stats, stock counters, the item itself and the
 * buy signal. Several bound values are computed from others rather than stored, so each setter
 * raises OnPropertyChanged for its dependents as well as for itself. Stats refreshes ExercisePower
 * and ExerciseSprite, and InStock and MaxInStock refresh InStockValue, CantPlaceMore and
 * PreviewActive. OnBuyClicked hides the window and dispatches Data through the same signal type
 * the decor item uses.
 */
using System.Diagnostics.CodeAnalysis;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Shop.Items;
using UnityEngine;
using UnityWeld.Binding;

using DebuggerBrowsableAttribute = System.Diagnostics.DebuggerBrowsableAttribute;
using DebuggerBrowsableState = System.Diagnostics.DebuggerBrowsableState;

namespace GalraLio.MyGym.View.UI.Windows
{
    [Binding]
    [SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
	public class EquipmentShopItemViewModel : ShopItem3DViewModel
	{
	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private TryToBuyDecorOrEquipSignal tryToBuyDecorOrEquipSignal;

	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Stats stats;

	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int inStock;

	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int maxInStock;

	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EquipShopItem data;

	    [global::Inject]
	    public TryToBuyDecorOrEquipSignal TryToBuyDecorOrEquipSignal
	    {
		    get
		    {
			    return tryToBuyDecorOrEquipSignal;
		    }
		    set
		    {
			    if (Equals(tryToBuyDecorOrEquipSignal, value))
			    {
				    return;
			    }
			    tryToBuyDecorOrEquipSignal = value;
			    OnPropertyChanged("TryToBuyDecorOrEquipSignal");
		    }
	    }

	    [Binding]
	    public float ExercisePower
	    {
		    // Returns a quarter of the stats' main normalized value. It reads Stats, so Stats must
		    // be assigned before a binding asks for this value.
		    get { return Stats.MainNormalizedValue / 4; }
	    }

	    [Binding]
	    public Sprite ExerciseSprite
	    {
		    get { return GUICollections.GetExerciseIcon(Stats.Type); }
	    }
	    
	    public Stats Stats
	    {
		    get
		    {
			    return stats;
		    }
		    set
		    {
			    if (Equals(stats, value))
			    {
				    return;
			    }
			    stats = value;
			    OnPropertyChanged("ExercisePower");
			    OnPropertyChanged("ExerciseSprite");
			    OnPropertyChanged("Stats");
		    }
	    }

	    [Binding]
	    public string InStockValue
	    {
		    // Shows the counters as text; for example, InStock 2 and MaxInStock 5 give "2 / 5".
		    get { return string.Format("{0} / {1}", InStock, MaxInStock); }
	    }
	    
	    public int InStock
	    {
		    get
		    {
			    return inStock;
		    }
		    set
		    {
			    if (inStock == value)
			    {
				    return;
			    }
			    inStock = value;
			    OnPropertyChanged("InStockValue");
			    OnPropertyChanged("CantPlaceMore");
			    OnPropertyChanged("PreviewActive");
			    OnPropertyChanged("InStock");
		    }
	    }
	    
	    public int MaxInStock
	    {
		    get
		    {
			    return maxInStock;
		    }
		    set
		    {
			    if (maxInStock == value)
			    {
				    return;
			    }
			    maxInStock = value;
			    OnPropertyChanged("InStockValue");
			    OnPropertyChanged("CantPlaceMore");
			    OnPropertyChanged("PreviewActive");
			    OnPropertyChanged("MaxInStock");
		    }
	    }

	    [Binding]
	    public bool CantPlaceMore
	    {
		    // True once stock reaches or passes the limit: InStock 5 with MaxInStock 5 gives true,
		    // which makes PreviewActive below false.
		    get { return InStock >= MaxInStock; }
	    }

	    [Binding]
	    public override bool PreviewActive
	    {
		    // A preview is offered only when the item is unlocked and more can still be placed.
		    get { return !Lock.IsLocked && !CantPlaceMore; }
	    }

	    public EquipShopItem Data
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
            HideWindow();
            // The dispatch comes after HideWindow, in the same order as the decor view model.
            TryToBuyDecorOrEquipSignal.Dispatch(Data);
            Debug.Log("Equipment buy clicked");
        }
	}
}
