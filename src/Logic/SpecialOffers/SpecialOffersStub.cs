/*
 * Implements IOffersProvider with no offers. Nothing is reported available, and every query or
 * property access returns a new empty list, so callers can iterate results without null checks and
 * changes to one result never show up in another.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Common.Triggers;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.View.UI.Windows.Offers;
using UnityEngine;
using Trigger = GalraLio.MyGym.Logic.Common.Triggers.Trigger;

namespace GalraLio.MyGym.Logic.SpecialOffers
{
	public class SpecialOffersStub : IOffersProvider
	{
		public bool AnyAvailable => false;

		public System.Collections.Generic.List<OfferType> FetchPendingOffers()
		{
			return new System.Collections.Generic.List<OfferType>();
		}

		public System.Collections.Generic.List<IOffer> GetAvailableOffersByType(params OfferType[] types)
		{
			return new System.Collections.Generic.List<IOffer>();
		}

		public System.Collections.Generic.List<OfferShopItem> ShopItems => new System.Collections.Generic.List<OfferShopItem>();
	}
}
