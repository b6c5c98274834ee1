/*
 * Base for server messages with an id and date; Remove asks the injected server API to delete the
 * message by Id, and callers cannot await it.
 */
using System;
using GalraLio.MyGym.Core.Network.Requests;
using Newtonsoft.Json;
using GalraLio.MyGym.Core.Network;

namespace GalraLio.MyGym.Network.Messages
{
	public abstract class Message
	{
		[Inject] public IServerApi ServerApi { get; set; }

		[JsonProperty("id")] public string Id { get; set; }

		[JsonProperty("date")] public DateTime Date { get; set; }

		public virtual void OnMessageArrived()
		{
		}

		public virtual bool IsOutdated
		{
			get { return false; }
		}

		public async void Remove()
		{
			Debug.Log("Removing message");
			await ServerApi.RemoveMessageAsync(Id);
		}
	}
}
