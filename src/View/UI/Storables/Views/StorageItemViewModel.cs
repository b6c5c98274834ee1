/*
 * A storage list entry that adds a sell price to the single-resource view, using the same
 * half-value formula StorageWindowViewModel applies when paying out a sale.
 */
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.PlayerProfile;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.Utils;
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.Storables.Views {
	[Binding]
	public class StorageItemViewModel : SingleResourceViewModel {
		public StorageItemViewModel(Resource resource) : base(resource) {
		}

		[Binding] public int SellPrice {
			get {
				var coins = CurrencyExchange.PriceInFitbucks(Resource.Type).Of<Coins>();
				return (int) (coins.Amount / coins.BucksExchangeRate * 0.5f);
			}
		}
		
	}
}
