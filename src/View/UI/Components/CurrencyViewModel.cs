/*
 * Read-only bindable snapshot of one currency: the icon for its type and its amount as text, both
 * fixed at construction.
 */
using GalraLio.MyGym.Logic.Currencies;
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.Components
{
	[Binding]
	public class CurrencyViewModel
	{
		public CurrencyViewModel(ICurrency currency)
		{
			Icon = Icons.Currencies.IconByType(currency.Type);
			Amount = currency.Amount.ToString();
		}
	
		[Binding]
		public Sprite Icon { get; }

		[Binding]
		public string Amount { get; }
	}
}
