/*
 * Bindable list of currency view models; Show replaces the contents with one view model per
 * currency, editing the existing list in place.
 */
using System.Collections.Generic;
using System.ComponentModel;
using GalraLio.MyGym.Logic.Currencies;
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.Components
{
	[Binding]
	public class CurrenciesListView : MonoBehaviour, INotifyPropertyChanged
	{
		private ObservableList<CurrencyViewModel> currencies = new ObservableList<CurrencyViewModel>();
		public event PropertyChangedEventHandler PropertyChanged;
	
		[Binding]
		public ObservableList<CurrencyViewModel> Currencies
		{
			get { return currencies; }
			set
			{
				// Assigning a new list raises PropertyChanged so bindings switch to it; Show and
				// Clear change the contents of the same list instead.
				if(Equals(currencies, value))
					return;
				currencies = value;
				OnPropertyChanged(nameof(Currencies));
			}
		}

		public void Clear()
		{
			Currencies.Clear();
		}

		public void Show(List<ICurrency> currencies)
		{
			Clear();
			foreach (var currency in currencies)
			{
				Currencies.Add(new CurrencyViewModel(currency));
			}
		}

		public virtual void OnPropertyChanged(string propertyName)
		{
			var handler = PropertyChanged;
			if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
