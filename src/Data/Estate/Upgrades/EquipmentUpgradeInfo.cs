using System;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.Utils;

namespace GalraLio.MyGym.Data.Estate.Upgrades
{
	/// <summary>
	/// One row of the "equipmentUpgrades" table: what upgrading an equipment type to upgradeLevel
	/// needs.
	/// </summary>
	public class EquipmentUpgradeInfo
	{
		/// <summary>
		/// Player level that allows the upgrade.
		/// </summary>
		public int unlockLevel;

		public int coins;

		public int platinum;

		public ItemPrice Price
		{
			get
			{
				var price = new ItemPrice {Level = unlockLevel};
				if (coins > 0)
				{
					price.Currencies.Add(coins.Of<Coins>());
				}

				if (platinum > 0)
				{
					price.Currencies.Add(platinum.Of<Platinum>());
				}

				return price;
			}
		}

		public static Key CreateKey(int equipmentId, int upgradeLevel)
		{
			return new Key {equipmentId = equipmentId, upgradeLevel = upgradeLevel};
		}

		/// <summary>
		/// Read from the equipmentId (estate type id) and upgradeLevel columns of the same row.
		/// </summary>
		public class Key : IEquatable<Key>
		{
			public int equipmentId;

			public int upgradeLevel;

			public bool Equals(Key other)
			{
				return other != null && equipmentId == other.equipmentId && upgradeLevel == other.upgradeLevel;
			}

			public override bool Equals(object obj)
			{
				return Equals(obj as Key);
			}

			public override int GetHashCode()
			{
				return (equipmentId * 397) ^ upgradeLevel;
			}
		}
	}
}
