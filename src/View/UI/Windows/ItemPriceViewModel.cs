/*
 * Turns a price into bindable view models. The list constructor builds one SingleCurrencyViewModel
 * per currency and keeps a separate one for the first currency to feed MainCurrencyIcon and
 * MainAmount. It also sets IsSingleCurrency. The ItemPrice constructor runs it first, then appends
 * a SingleResourceViewModel per resource and recomputes IsSingleCurrency over both kinds. Missing
 * formatters fall back to AmountFormatterSimple.
 */
using System.Collections.Generic;
using System.ComponentModel;
using GalraLio.MyGym.Data.PlayerProfile;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Shop.Items;
using UnityEngine;
using UnityWeld.Binding;

using DebuggerBrowsableAttribute = System.Diagnostics.DebuggerBrowsableAttribute;
using DebuggerBrowsableState = System.Diagnostics.DebuggerBrowsableState;

namespace GalraLio.MyGym.View.UI.Windows
{
    [Binding]
	public class ItemPriceViewModel : INotifyPropertyChanged
	{
		public ItemPriceViewModel(
			ItemPrice value, 
			IAmountFormatter<IResource> resourceFormatter = null,
			IAmountFormatter<ICurrency> currencyFormatter = null) : this(value.Currencies, currencyFormatter)
		{
			ResourceFormatter = resourceFormatter ?? new AmountFormatterSimple();
			foreach (Resource resource in value.Resources)
			{
				Currencies.Add(new SingleResourceViewModel(resource)
				{
					Formatter = ResourceFormatter
				});
			}
			// Overrides the value set by the list constructor: one currency plus one resource
			// gives a count of 2 and so false, where the currency count alone gave true.
			IsSingleCurrency = value.Currencies.Count + value.Resources.Count == 1;
		}

		private IAmountFormatter<IResource> ResourceFormatter { get; }
		
	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ObservableList<IconWithAmountViewModel> currencyViewModels = new ObservableList<IconWithAmountViewModel>();
		

		public ItemPriceViewModel(
			List<ICurrency> value, 
			IAmountFormatter<ICurrency> currencyFormatter = null)
		{
			CurrencyFormatter = currencyFormatter ?? new AmountFormatterSimple();
			currencies = value;
			foreach (var currency in currencies)
			{
				Currencies.Add(new SingleCurrencyViewModel(currency)
				{
					Formatter = CurrencyFormatter
				});
			}
			// Indexing the first element requires a non-empty list; an empty one throws
			// ArgumentOutOfRangeException.
			FirstCurrency = new SingleCurrencyViewModel(currencies[0]) {Formatter = CurrencyFormatter};
			IsSingleCurrency = value.Count == 1;
		}

		private IAmountFormatter<ICurrency> CurrencyFormatter { get; }

		/// <summary>
		/// Builds a new instance on every read, so callers never share one.
		/// </summary>
		public static ItemPriceViewModel Default => new ItemPriceViewModel(ItemPrice.Default);
	    
	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
	    private bool isSingleCurrency;

	    [Binding]
	    public bool IsSingleCurrency
	    {
		    get
		    {
			    return isSingleCurrency;
		    }
		    private set
		    {
			    if (isSingleCurrency == value)
			    {
				    return;
			    }
			    isSingleCurrency = value;
			    OnPropertyChanged("IsSingleCurrency");
		    }
	    }

	    [Binding]
		public Sprite MainCurrencyIcon => FirstCurrency.Icon;

		[Binding]
		public string MainAmount => FirstCurrency.Amount;

	    [Binding]
	    public ObservableList<IconWithAmountViewModel> Currencies => currencyViewModels;

	    public event PropertyChangedEventHandler PropertyChanged;
	    
		public virtual void OnPropertyChanged(string propertyName)
		{
			// Copying the handler to a local before the null check means an unsubscribe between
			// the check and the call cannot leave a null delegate to invoke.
			PropertyChangedEventHandler eventHandler = PropertyChanged;
			bool flag = eventHandler == null;
			if (!flag)
			{
				eventHandler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

	    private List<ICurrency> currencies { get; }
	    private SingleCurrencyViewModel FirstCurrency { get; }
	}
}
