/*
 * Defines news item definitions in two shapes. LocalNewsData is a Unity asset holding an array of
 * LocalNewsConfig entries edited in the inspector. PublicNewsConfig is the JSON shape read into
 * DataTables.PublicNews. Each shape is turned into a NewsEntry by NewsProvider.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using GalraLio.MyGym.Core.Strange.Entities;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Network.Messages;
using UnityEngine;

namespace GalraLio.MyGym.Data.News
{
    public class LocalNewsProvider : InspectorSettings<LocalNewsData>
	{
	}

	public class LocalNewsData : ScriptableObject
	{
		public LocalNewsConfig[] News;
	}

	[Serializable]
	public class LocalNewsConfig
	{
		public string Id;
		public List<NewsLocalization> Message;
		public Sprite Picture;
		public int CoinsReward;
		/// <summary>
		/// NewsEntry adds a Coins reward when CoinsReward is non-zero and a FitBucks reward when
		/// BucksReward is non-zero; a zero value adds nothing.
		/// </summary>
		public int BucksReward;
		public bool ShowOnStartup;
	}

	public class PublicNewsConfig
	{
		public string Id { get; set; }

		public List<NewsLocalization> Message { get; set; }

		public bool ShowOnStartup { get; set; }

		/// <summary>
		/// When the list is null the property is left out of written JSON, and the converter writes
		/// it as a type/amount array.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		[JsonConverter(typeof(CurrenciesListJsonConverter))]
		public List<ICurrency> CurrenciesReward { get; set; }
	}
}
