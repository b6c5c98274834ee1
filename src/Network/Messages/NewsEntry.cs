/*
 * Represents one news item, built from a server message, a save model, a local config or a public
 * config. Each source sets fullSerialization, which controls whether Serialize stores the message
 * body and rewards. MarkAsAcquired records a claim and asks for a save in the same frame.
 */
using System;
using System.Collections.Generic;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data.News;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.Currencies;
using UnityEngine;

namespace GalraLio.MyGym.Network.Messages
{
	public class NewsEntry : Message
	{
		public List<NewsLocalization> Message { get; private set; }

		public List<ICurrency> CurrenciesReward { get; set; } = new List<ICurrency>();

		public Sprite Picture { get; set; }

		public bool ShowOnStartup { get; private set; }

		public bool IsAcquired { get; set; }

		public bool HasBody => Message != null;

		private SaveRequested SaveRequested { get; set; }

		/// <summary>
		/// True only for server-sourced entries, whose text and rewards exist nowhere else after
		/// the session ends.
		/// </summary>
		private bool fullSerialization;

		public NewsEntry(NewsMessage message, SaveRequested saveRequested)
		{
			SaveRequested = saveRequested;
			
			fullSerialization = true;
			// Arrival time; NewsProvider uses it to order entries and to expire saved server
			// messages.
			Date = DateTime.UtcNow;
			Id = message.Id;
			Message = message.Message;
			CurrenciesReward = message.CurrenciesReward;
			ShowOnStartup = message.ShowOnStartup;
		}
		
		public NewsEntry(NewsEntrySaveModel saveModel, SaveRequested saveRequested)
		{
			SaveRequested = saveRequested;
			
			Id = saveModel.Id;
			Message = saveModel.Message;
			Date = saveModel.Date;
			CurrenciesReward = saveModel.CurrenciesReward;
			IsAcquired = saveModel.IsAcquired;
			fullSerialization = saveModel.FullSerialization;
			ShowOnStartup = saveModel.ShowOnstartup;
		}

		public NewsEntry(LocalNewsConfig config, SaveRequested saveRequested)
		{
			SaveRequested = saveRequested;

			Message = config.Message;
			Picture = config.Picture;
			Id = config.Id;
			Date = DateTime.UtcNow;
			ShowOnStartup = config.ShowOnStartup;
			fullSerialization = false;

			// For example, CoinsReward 50 and BucksReward 0 yield a single Coins(50) reward.
			if (config.CoinsReward != 0)
			{
				CurrenciesReward.Add(new Coins(config.CoinsReward));
			}
			if (config.BucksReward != 0)
			{
				CurrenciesReward.Add(new FitBucks(config.BucksReward));
			}
		}
		
		public NewsEntry(PublicNewsConfig config, SaveRequested saveRequested)
		{
			SaveRequested = saveRequested;
			
			Id = config.Id;
			Message = config.Message;
			Date = DateTime.UtcNow;
			// Uses the config's list as is, which may be null when the JSON omitted it.
			CurrenciesReward = config.CurrenciesReward;
			fullSerialization = false;
			ShowOnStartup = config.ShowOnStartup;
		}

		public void OverrideIcon(Sprite sprite)
		{
			Picture = sprite;
		}

		public void MarkAsAcquired()
		{
			IsAcquired = true;
			SaveRequested.Dispatch(SaveType.OnThisFrame);
		}

		public NewsEntrySaveModel Serialize()
		{
			var saveModel = new NewsEntrySaveModel
			{
				Id = Id,
				Date = Date,
				IsAcquired = IsAcquired,
				FullSerialization = fullSerialization,
				ShowOnstartup = ShowOnStartup
			};

			// Config-sourced entries store only Id, date and flags. On load they lack a body, so
			// NewsProvider matches them to fresh config entries instead.
			if (fullSerialization)
			{
				saveModel.Message = Message;
				saveModel.CurrenciesReward = CurrenciesReward;
			}

			Debug.Log($"serializing: {saveModel.Id}; FullSerialization:{fullSerialization}");
			return saveModel;
		}

		/// <summary>
		/// Does nothing when the Ids differ. Keeping the saved Date stops config entries from
		/// appearing new on every start.
		/// </summary>
		public void RestoreWith(NewsEntry saved)
		{
			if (saved.Id != Id) return;

			IsAcquired = saved.IsAcquired;
			Date = saved.Date;
		}
	}
}
