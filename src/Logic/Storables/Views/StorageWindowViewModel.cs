/*
 * Backs the storage window. It exposes the capacity text, fill ratio and slider colour, plus a
 * list of item view models kept in step with the storage contents. UpdateItems reconciles that
 * list on Start and again after each sale. Selling removes one unit from storage and rewards half
 * its coin value. It then refreshes every storage-derived binding by assigning Storage to itself.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.PlayerProfile;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.Logic.Rewards.Types;
using GalraLio.MyGym.Presentation.Base;
using GalraLio.MyGym.View.UI.Storables.Views;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.Utils;
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.MyGym.Logic.Storables.Views {
	[Binding]
	public class StorageWindowViewModel : WindowViewModel {
		private IStorage storage;
		private bool sellingMode;
		private ObservableList<StorageItemViewModel> content = new ObservableList<StorageItemViewModel>();
		private bool scrollLocked = true;

		[Inject, UsedImplicitly]
		public IStorage Storage {
			get => storage;
			// The setter raises change events for every property read from storage, so reassigning
			// the same instance refreshes all of them.
			set {
				storage = value;
				OnPropertyChanged(nameof(CapacityRatio));
				OnPropertyChanged(nameof(StorablesCount));
				OnPropertyChanged(nameof(NeedsUpgrade));
				OnPropertyChanged(nameof(SliderColor));
				OnPropertyChanged(nameof(Storage));
			}
		}

		[SerializeField, EditorAssigned] private Color normalColor;
		[SerializeField, EditorAssigned] private Color fullColor;

		[Inject, UsedImplicitly]
		public IRewarder Rewarder { get; set; }
		
		[Binding]
		public float CapacityRatio => Storage.CapacityRatio;
		
		[Binding]
		public Color SliderColor => NeedsUpgrade ? fullColor : normalColor;

		[Binding]
		public bool SellingMode {
			get => sellingMode;
			private set {
				if (sellingMode == value)
					return;
				sellingMode = value;
				OnPropertyChanged(nameof(SellingMode));
			}
		}
		
		[Binding]
		public string StorablesCount => $"{Storage.CountTotal}/{Storage.Capacity}";

		[Binding]
		public ObservableList<StorageItemViewModel> Content => content;

		[Binding]
		public bool ScrollLocked {
			get => scrollLocked;
			set {
				if (scrollLocked == value)
					return;
				scrollLocked = value;
				OnPropertyChanged(nameof(ScrollLocked));
			}
		}

		[Binding]
		public bool NeedsUpgrade => Storage.CapacityRatio > .9f;

		protected override void Start() {
			base.Start();
			UpdateItems();
		}

		private void UpdateItems() {
			foreach (var storable in Storage.Storables) {
				// Entries are matched by resource type, so an existing item keeps its view model
				// and only its amount changes.
				var model = content.FirstOrDefault(viewModel => viewModel.Resource.Type == storable.Key);
				if (model != null) {
					model.UpdateAmount(storable.Value);
				} else {
					content.Add(new StorageItemViewModel(new Resource(storable.Key, storable.Value)) {
						Formatter = new PrefixAmountFormatter("x"),
						CallbackAction = SellResource
					});
				}
			}

			// Stale entries are gathered first and removed afterwards, because content cannot be
			// modified while it is being enumerated.
			var toRemove = new List<StorageItemViewModel>();
			foreach (StorageItemViewModel viewModel in content) {
				// This drops entries whose resource type no longer appears in storage, such as a
				// resource sold down to zero.
				if (Storage.Storables.All(pair => pair.Key != viewModel.Resource.Type)) {
					toRemove.Add(viewModel);
				}
			}
			foreach (StorageItemViewModel viewModel in toRemove) {
				content.Remove(viewModel);
			}

			// The scroll starts locked and is unlocked after the list is first filled.
			ScrollLocked = false;
		}

		[Binding]
		public void SwitchSellingMode(bool value) {
			SellingMode = value;
		}

		[Binding]
		public void SwitchSellingMode() {
			SellingMode = !SellingMode;
		}

		[Binding]
		public void Upgrade() {
			FindObjectOfType<BasePresenter>().playerProfileInteractionProvider.WarnStorageIsFull(showManagerUpgrade: false);
		}

		private void SellResource(Resource resource) {
			// Each callback sells exactly one unit of the resource.
			Storage.SpendResource(resource.Type, new MoneyInfo("Sell", resource.ToString()), 1, force: false);
			var coins = CurrencyExchange.PriceInFitbucks(resource.Type).Of<Coins>();
			// The payout is half of Amount divided by the exchange rate, truncated by the int
			// cast; for example, Amount 30 at rate 4 pays 3 coins.
			int price = (int)(coins.Amount / coins.BucksExchangeRate * 0.5f);
			Rewarder.GiveReward(new CurrencyReward(price.Of<Coins>()));
			// Refreshes the count, ratio and colour before the list itself is rebuilt.
			ForceUpdateProperties();
			UpdateItems();
		}

		private void ForceUpdateProperties() {
			Storage = Storage;
		}
	}
}
