/*
 * Collects news from three sources into one list ordered newest first: bundled local configs,
 * public configs from DataTables, and personal server messages. It also saves and restores that
 * list. Deserialize runs first and sorts saved entries. Entries that carry a body and are recent
 * become ServerMessages. The rest wait in LoadedNews until OnGameStarted builds fresh entries from
 * config and copies their saved state over by Id. Register adds incoming server messages,
 * schedules a save and dispatches NewsUpdated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Firebase.Storage;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.News;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Network.Messages;

namespace GalraLio.MyGym.Logic.Providers
{
	public class NewsProvider : LogicComponent, INewsProvider, IPersistent<NewsSaveModel>
	{
		[Inject] public LocalNewsProvider LocalNewsProvider { get; set; }
		[Inject] public DataTables DataTables { get; set; }
		[Inject] public IDateTime DateTime { get; set; }
		[Inject] public NewsUpdated NewsUpdated { get; set; }

		public bool HasUnreadMessages => GetNews().Any(entry => !entry.IsAcquired);

		private List<NewsEntry> ServerMessages { get; set; } = new List<NewsEntry>();

		private List<NewsEntry> PublicNews { get; set; } = new List<NewsEntry>();

		private List<NewsEntry> LocalNews { get; set; } = new List<NewsEntry>();

		private List<NewsEntry> LoadedNews { get; set; } = new List<NewsEntry>();

		/// <summary>
		/// Lifetime of a saved server message. One dated 12:00 is reloaded only if loading happens
		/// before 13:40 UTC.
		/// </summary>
		private readonly TimeSpan storeTime = TimeSpan.FromMinutes(100);


		public override void OnGameStarted(bool isInitialSave)
		{
			// Config entries are rebuilt on every start with Date set to now. Restore then copies
			// back the saved date and acquired flag.
			LocalNews = LocalNewsProvider.Data.News.Select(data => new NewsEntry(data, SaveRequested)).ToList();
			Restore(LocalNews);

			PublicNews = DataTables.PublicNews.Select(data => new NewsEntry(data, SaveRequested)).ToList();
			// Not awaited, so the Restore call below and the rest of startup run before any
			// picture arrives.
			RestoreImageFromStorage(PublicNews);

			Restore(PublicNews);
		}

		/// <summary>
		/// Treats each entry's Id as a storage URL and downloads up to 4 MiB. A failed or cancelled
		/// download is only logged, and the entry keeps its existing picture.
		/// </summary>
		private async void RestoreImageFromStorage(List<NewsEntry> publicNewsConfig)
		{
			var storage = FirebaseStorage.DefaultInstance;
			foreach (var newsEntry in publicNewsConfig)
			{
				var newPhotoImageRef = storage.GetReferenceFromUrl(newsEntry.Id);
				const int maxAllowedFileSize = 4 * 1024 * 1024;
				byte[] result = null;
				await newPhotoImageRef.GetBytesAsync(maxAllowedFileSize).ContinueWith((Task<byte[]> task) =>
				{
					if (task.IsFaulted || task.IsCanceled)
					{
						Debug.Log(task.Exception?.ToString());
					}
					else
					{
						result = task.Result;
					}
				});
				if (result != null)
				{
					// A buffer of only zero bytes is ignored and not turned into a texture.
					if (result.Any(b => b != 0))
					{
						var image = result.ByteToTexture2D();
						// The sprite covers the whole texture, with its pivot at the centre.
						var sprite = UnityEngine.Sprite.Create(image, new UnityEngine.Rect(0.0f, 0.0f, image.width, image.height), new UnityEngine.Vector2(0.5f, 0.5f));
		
						newsEntry.OverrideIcon(sprite);
					}
				}
			}
		}

		/// <summary>
		/// Finds saved state only if Deserialize has already filled LoadedNews. A matched saved
		/// entry is removed, so each one is applied at most once.
		/// </summary>
		private void Restore(List<NewsEntry> news)
		{
			foreach (var entry in news)
			{
				var saved = LoadedNews.FirstOrDefault(newsEntry => newsEntry.Id == entry.Id);
				if (saved == null) continue;

				entry.RestoreWith(saved);
				LoadedNews.Remove(saved);
			}
		}

		/// <summary>
		/// Merges the three lists with Union, dropping duplicates under NewsEntry equality, then
		/// sorts newest first.
		/// </summary>
		public List<NewsEntry> GetNews()
		{
			return LocalNews
				.Union(ServerMessages)
				.Union(PublicNews)
				.OrderByDescending(o => o.Date)
				.ToList();
		}

		public void Register(NewsMessage personalMessage)
		{
			var entry = new NewsEntry(personalMessage, SaveRequested);

			// A repeated Id is ignored: no save and no NewsUpdated dispatch.
			if (ServerMessages.Any(newsEntry => newsEntry.Id == entry.Id))
			{
				return;
			}
			ServerMessages.Add(entry);

			ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
			NewsUpdated.Dispatch();
		}

		#region Serialization

		public Priority LoadPriority => Priority.Low;

		void IPersistent.OnPreLoad() { }
		void IPersistent.OnLoaded(bool success) { }
		void IPersistent.OnPostLoad(TimeSpan timePassedSinceSave, DateTime loadTimeUTC) { }
		void IPersistent.OnLoadSkipped() { }
		void IPersistent.InitDefaultData() { }

		public NewsSaveModel Serialize()
		{
			return new NewsSaveModel
			{
                News = GetNews().Select(entry => entry.Serialize()).ToList()
			};
		}

		public bool Deserialize(NewsSaveModel save)
		{
			// Entries saved with a message body are server messages. Entries saved without one are
			// config entries whose state is copied over later.
			var deserialized = save.News.Select(model => new NewsEntry(model, SaveRequested));
			foreach (var entry in deserialized)
			{
				if (entry.HasBody)
				{
					// Server messages older than storeTime are dropped here and are not saved
					// again.
					if (entry.Date + storeTime > DateTime.UtcNow)
					{
						ServerMessages.Add(entry);
						Debug.Log($"adding to server news: {entry.Id}");
					}
				}
				else
				{
					LoadedNews.Add(entry);
					Debug.Log($"adding to loaded news: {entry.Id}");
				}
			}
			return true;
		}

		#endregion
	}
}
