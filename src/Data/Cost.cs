/*
 * Holds a price or reward as a currency type, an amount, an unlock level and a map from storable
 * resources to counts, and serializes only its marked fields to JSON. The constructors set the
 * type, and AddResource grows the map afterwards. isFree and ToItemPrice both switch on the type
 * to decide whether value, resources or both count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Newtonsoft.Json;
using GalraLio.MyGym.Core.Assets;
using GalraLio.MyGym.DataProcessing;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.View;
using GalraLio.MyGym.View.UI;
using UnityEngine;

namespace GalraLio.MyGym.Data
{
	[Serializable, JsonObject(MemberSerialization.OptIn)]
	public sealed class Cost
	{
		public Cost()
		{
		}

		/// <summary>
		/// Builds a new dictionary, so a later AddResource on either cost leaves the other's map
		/// unchanged.
		/// </summary>
		public Cost(Cost other)
		{
			this.type = other.type;
			this.value = other.value;
			this.level = other.level;
			this.resources = new Dictionary<StorableType, int>(other.resources);
		}

		public Cost(Cost.CostType type, int value, int level = 0)
		{
			this.type = type;
			this.value = value;
			this.level = level;
		}

		/// <summary>
		/// Only "Coins" and "Bucks" are recognised; any other text logs an error and returns early,
		/// leaving type None with value and level at 0.
		/// </summary>
		public Cost(string type, int value, int level = 0)
		{
			if (type == "Coins")
			{
				this.type = Cost.CostType.CoinsOnly;
			}
			else if (type == "Bucks")
			{
				this.type = Cost.CostType.BucksOnly;
			}
			else
			{
				this.type = Cost.CostType.None;
				Debug.LogError("Wrong cost type in constructor");
				return;
			}
			this.value = value;
			this.level = level;
		}

		/// <summary>
		/// value repeats the resource count, so ToString shows that count as well.
		/// </summary>
		public Cost(StorableType res, int value)
		{
			this.type = Cost.CostType.ResourcesOnly;
			this.resources.Add(res, value);
			this.value = value;
			this.level = 0;
		}

		[JsonIgnore]
		public Sprite Icon
		{
			get
			{
				// Only CoinsOnly gets the coin sprite; every other type, None included, shows the
				// bucks sprite.
				return (this.type != Cost.CostType.CoinsOnly) ? SingletonResource<GUICollections>.instance.GetSpriteBucks() : SingletonResource<GUICollections>.instance.GetSpriteCoins();
			}
		}

		public bool isFree
		{
			get
			{
				// ResourcesAndCoins is free only when value is 0 and the map is empty; any enum
				// value outside these cases is never free.
				switch (this.type)
				{
				case Cost.CostType.None:
					return true;
				case Cost.CostType.CoinsOnly:
				case Cost.CostType.BucksOnly:
					return this.value == 0;
				case Cost.CostType.ResourcesOnly:
					return this.resources.Count == 0;
				case Cost.CostType.ResourcesAndCoins:
					return this.value == 0 && this.resources.Count == 0;
				default:
					return false;
				}
			}
		}

		public StorableType resourceType
		{
			get
			{
				return this.GetResourceType();
			}
		}

		public void AddResource(StorableType id, int count = 1)
		{
			// Unknown types and counts of zero or less are ignored; a repeated id adds to its
			// count, so adding 2 and then 3 of one resource stores 5.
			if (!id.IsUnknown && count > 0)
			{
				if (this.resources.ContainsKey(id))
				{
					Dictionary<StorableType, int> dictionary = this.resources;
					StorableType key = id;
					dictionary[key] += count;
				}
				else
				{
					this.resources.Add(id, count);
				}
			}
		}

		public override string ToString()
		{
			return PrintHelper.FormatCurrencyAmount(this.value);
		}

		/// <summary>
		/// Only keys whose IsActive is true add to the sum.
		/// </summary>
		public int ResourceCount()
		{
			return (from r in this.resources
			where r.Key.IsActive
			select r.Value).Sum();
		}

		/// <summary>
		/// Returns the first key in enumeration order, or the default StorableType when the map is
		/// empty.
		/// </summary>
		private StorableType GetResourceType()
		{
			return (from r in this.resources
			select r.Key).FirstOrDefault<StorableType>();
		}

		[PublicAPI]
		public ItemPrice ToItemPrice()
		{
			Cost.CostType costType = this.type;
			if (costType == Cost.CostType.None)
			{
				return new ItemPrice();
			}
			if (costType == Cost.CostType.CoinsOnly)
			{
				return new ItemPrice(new Coins(this.value), this.level);
			}
			if (costType == Cost.CostType.BucksOnly)
			{
				return new ItemPrice(new FitBucks(this.value), this.level);
			}
			if (costType == Cost.CostType.ResourcesOnly)
			{
				return new ItemPrice
				{
					Level = this.level,
					Resources = (this.resources == null ? null : (from pair in this.resources
					select new PlayerProfile.Resource(pair.Key, pair.Value)).ToList<PlayerProfile.Resource>()) ?? new List<PlayerProfile.Resource>()
				};
			}
			// A type outside the five members throws instead of returning an empty price.
			if (costType != Cost.CostType.ResourcesAndCoins)
			{
				throw new ArgumentOutOfRangeException();
			}
			return new ItemPrice(new Coins(this.value), this.level)
			{
				Resources = (this.resources == null ? null : (from pair in this.resources
				select new PlayerProfile.Resource(pair.Key, pair.Value)).ToList<PlayerProfile.Resource>()) ?? new List<PlayerProfile.Resource>()
			};
		}

		[JsonProperty]
		public Cost.CostType type;

		[JsonProperty]
		public int value;

		[JsonProperty]
		public int level;

		[JsonProperty]
		public Dictionary<StorableType, int> resources = new Dictionary<StorableType, int>();

		public enum CostType
		{
			None,
			CoinsOnly,
			BucksOnly,
			ResourcesOnly,
			ResourcesAndCoins
		}
	}
}
