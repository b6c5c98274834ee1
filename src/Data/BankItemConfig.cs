using System.Collections.Generic;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Network.Messages;
using Newtonsoft.Json;

namespace GalraLio.MyGym.Data
{
	/// <summary>
	/// The badge a bank pack wears in the bank window.
	/// </summary>
	public enum BankBadgeType
	{
		None,
		Popular,
		Best
	}

	/// <summary>
	/// A bank pack (Bank_* configs): the currencies it gives, its badge and bonus percent, and the
	/// in-app product that sells it (or a price in game currency).
	/// </summary>
	public class BankItemConfig : IHasPriceConfig
	{
		public int Id { get; set; }

		/// <summary>Localization key of the pack's name.</summary>
		public string Name { get; set; }

		[JsonConverter(typeof(CurrenciesListJsonConverter))]
		public List<ICurrency> Values { get; set; }

		/// <summary>A BankBadgeType name.</summary>
		public string Badge { get; set; }

		public int Percent { get; set; }

		public string IapProductId { get; set; }

		public ItemPriceConfig PriceConfig { get; set; }
	}
}
