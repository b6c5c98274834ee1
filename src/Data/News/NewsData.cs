/*
 * Holds a list of news entries with read-only flags derived from it; the flags are excluded from
 * JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using GalraLio.MyGym.Network.Messages;
using UnityEngine;

namespace GalraLio.MyGym.Data.News
{
	[Serializable]
	public class NewsData
	{
		[SerializeField]
		public List<NewsEntry> Entries = new List<NewsEntry>();

		[JsonIgnore]
		public bool ShowOnStartup => Entries?.Any(x => x.ShowOnStartup) == true;

		[JsonIgnore]
		public bool HasUnreadMessages => Entries?.Any(x => !x.IsAcquired) == true;

		/// <summary>
		/// Skips an entry whose Id is already present, so repeated adds keep only the first one.
		/// </summary>
		public void AddUnique(NewsEntry entry)
		{
			if (Entries.All(p => p.Id != entry.Id))
			{
				Entries.Add(entry);
			}
		}
	}
}
