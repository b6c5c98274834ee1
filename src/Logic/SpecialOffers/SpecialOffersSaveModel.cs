/*
 * Save component "SpecialOffers" stored as JSON. It keeps each offer's full description and state,
 * so offers are rebuilt from the save before the data table is merged in.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;

namespace GalraLio.MyGym.Logic.SpecialOffers
{
	[SaveComponent("SpecialOffers")]
	public class SpecialOffersSaveModel : IComponentSave
	{
		[JsonProperty("offers")]
		public List<SpecialOfferSaveData> Offers { get; set; }
	}

	public class SpecialOfferSaveData
	{
		[JsonProperty("info")]
		public SpecialOfferInfo OfferInfo { get; set; }

		[JsonProperty("state")]
		public SpecialOfferState State { get; set; }
	}
}
