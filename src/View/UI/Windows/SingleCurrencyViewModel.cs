/*
 * Shows one currency as an icon and a formatted amount. Icon is looked up from the currency type
 * and Amount comes from the assigned formatter, so changing Currency or Formatter raises
 * PropertyChanged for these derived values.
 */
using System.ComponentModel;
using GalraLio.MyGym.Logic.Currencies;
using UnityEngine;
using UnityWeld.Binding;

using DebuggerBrowsableAttribute = System.Diagnostics.DebuggerBrowsableAttribute;
using DebuggerBrowsableState = System.Diagnostics.DebuggerBrowsableState;

namespace GalraLio.MyGym.View.UI.Windows
{
    [Binding]
    public class SingleCurrencyViewModel : IconWithAmountViewModel, INotifyPropertyChanged
    {
        public SingleCurrencyViewModel(ICurrency currency)
        {
            // This goes through the setter, but no handler can be subscribed yet, so the notices
            // it raises reach nobody.
            Currency = currency;
        }
        
	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IAmountFormatter<ICurrency> formatter;

	    public IAmountFormatter<ICurrency> Formatter
	    {
		    get
		    {
			    return formatter;
		    }
		    set
		    {
			    if (Equals(formatter, value))
			    {
				    return;
			    }
			    formatter = value;
			    OnPropertyChanged("Amount");
			    OnPropertyChanged("Formatter");
		    }
	    }
	    
	    [Binding]
	    public override Sprite Icon => Icons.Currencies.IconByType(Currency.Type);

	    [Binding]
	    public override string Amount => Formatter.Format(Currency);
	    
	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ICurrency currency;

	    /// <summary>
	    /// Private, so the currency can only be set from the constructor.
	    /// </summary>
	    private ICurrency Currency
	    {
		    get
		    {
			    return currency;
		    }
		    set
		    {
			    if (Equals(currency, value))
			    {
				    return;
			    }
			    currency = value;
			    OnPropertyChanged("Icon");
			    OnPropertyChanged("Amount");
			    OnPropertyChanged("Currency");
		    }
	    }
	    
	    public event PropertyChangedEventHandler PropertyChanged;
	    
        public virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler eventHandler = PropertyChanged;
			bool flag = eventHandler == null;
			if (!flag)
			{
				eventHandler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
