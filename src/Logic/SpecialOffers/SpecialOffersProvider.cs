/*
 * Owns the offer list. It restores the offers from the save and then, after load or skipped load,
 * merges them with the data table, filters them, wires their events and starts them. Only one
 * offer per OfferType may be active at a time. Approved types are queued in pendingOffers until a
 * caller fetches them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.UI.Windows.Offers;
using GalraLio.Utils;
using UnityEngine;

namespace GalraLio.MyGym.Logic.SpecialOffers
{
	public class SpecialOffersProvider : LogicComponent, IPersistent<SpecialOffersSaveModel>, IOffersProvider
	{
		private List<SpecialOffer> offers = new List<SpecialOffer>();
		private readonly List<OfferType> pendingOffers = new List<OfferType>();

		#region Properties

		public bool AnyAvailable => offers.Any(offer => offer.IsActive);
		public List<OfferShopItem> ShopItems
			=> offers
				.SelectMany(offer => offer.ShopItems)
				.NotNullOnly()
				.ToList();
		#endregion

		public List<OfferType> FetchPendingOffers()
		{
			// Returns a copy and empties the queue, so each approval is reported to one fetch
			// only.
			var result = pendingOffers.ToList();
			pendingOffers.Clear();
			return result;
		}

		public System.Collections.Generic.List<IOffer> GetAvailableOffersByType(params OfferType[] types)
		{
			return offers
				.Where(offer => offer.IsActive && types.Contains(offer.Info.Type))
				.Cast<IOffer>()
				.ToList();
		}

		private void RefreshOffers()
		{
			var offersFromDataTable = DataTables.instance.specialOffers;

			foreach (var balance in offersFromDataTable)
			{
				var snapshotSpecialOffer = offers.FirstOrDefault(specialOffer => specialOffer.Id == balance.Id);
				if (snapshotSpecialOffer == null)
				{
					// A new offer starts in Waiting, while a restored offer keeps its saved state
					// and gets the current balance info.
					offers.Add(new SpecialOffer(balance, SpecialOfferState.Waiting));
				}
				else
				{
					snapshotSpecialOffer.UpdateInfo(balance);
				}
			}

			// Injection runs before filtering and Start, because Start prepares the triggers with
			// the injected Binder.
			offers.ForEach(offer => Binder.injector.Inject(offer, false));

			offers = offers
				.Where(offer => offer.IsAvailableForThisBuild) //проверяем что акция не выключена для этой версии
				.Where(offer => offer.ShopItems.Any()) // проверяем что акция привязана к продукту
				.Where(offer => offer.IsActive || offersFromDataTable.Any(info => info.Id == offer.Id))
				.ToList();

			foreach (var offer in offers)
			{
				offer.ActivationRequested += OnOfferActivationRequested;
				offer.OfferComplete += OnOfferComplete;
			}

			// Handlers are attached above before Start, because an already satisfied condition can
			// request activation during Start.
			offers.ForEach(offer => { offer.Start(); });
		}

		private void OnOfferComplete(SpecialOfferBase specialOffer)
		{
			foreach (var o in offers.Where(o => o.Type == specialOffer.Type && o.IsSuspended))
			{
				o.Unsuspend();
			}
		}

		private void OnOfferActivationRequested(SpecialOfferBase offer)
		{
			// If an offer of this type is already active, the request is dropped. The requester's
			// conditions were already unsubscribed in the base class.
			if (offers.Any(o => o.IsActive && o.Type == offer.Type))
			{
				return;
			}

			// The type is queued before approval, so a caller fetching later learns of it even
			// though ApproveActivation dispatches its own signal.
			pendingOffers.Add(offer.Type);

			foreach (var o in offers)
			{
				if (o.Type == offer.Type && o != offer)
				{
					o.Suspend();
				}
			}

			offer.ApproveActivation();
		}

		protected override void CleanUp()
		{
			foreach (var offer in offers)
			{
				offer.ActivationRequested -= OnOfferActivationRequested;
				offer.OfferComplete -= OnOfferComplete;
				offer.Dispose();
			}
		}

		#region Persistent

		Priority IPersistent.LoadPriority => Priority.Low;

		void IPersistent.OnPreLoad()
		{
		}

		void IPersistent.OnLoaded(bool success)
		{
		}

		void IPersistent.OnPostLoad(TimeSpan timePassedSinceSave, DateTime loadTimeUTC)
		{
			RefreshOffers();
		}

		void IPersistent.OnLoadSkipped()
		{
			RefreshOffers();
		}

		void IPersistent.InitDefaultData()
		{
		}

		SpecialOffersSaveModel IPersistent<SpecialOffersSaveModel>.Serialize()
		{
			var model = new SpecialOffersSaveModel();
			model.Offers = offers.Select(offer => offer.Save()).ToList();
			return model;
		}

		bool IPersistent<SpecialOffersSaveModel>.Deserialize(SpecialOffersSaveModel obj)
		{
			// The rebuilt offers are neither injected nor started here. RefreshOffers does both in
			// OnPostLoad.
			offers = obj.Offers.Select(data => new SpecialOffer(data.OfferInfo, data.State)).ToList();
			return true;
		}
		#endregion
	}
}
