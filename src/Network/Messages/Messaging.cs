/*
 * Keeps a MessageQueue filled from the server. Init creates and injects the queue, fetches once,
 * then refreshes whenever the RefreshMessages signal fires, which it asks the scheduler to fire
 * periodically at 40 seconds. Each refresh asks for messages after the queue's last message time:
 * private ones in main mode, otherwise public ones for the gym owner's profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Core.Network.Requests;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Strange.Entities;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Rooms;
using strange.extensions.injector.api;
using GalraLio.MyGym.Logic.Core;

namespace GalraLio.MyGym.Network.Messages
{
	public class Messaging
	{
		public void Init()
		{
			Queue = new MessageQueue();
			// The queue is created and injected before the first refresh reads it.
			Binder.injector.Inject(Queue);

			RefreshMessages();
			RefreshMessagesRequest.AddListener(RefreshMessages);
			SignalScheduler.SchedulePeriodicly<RefreshMessages>(TimeSpan.FromSeconds(40), true);
		}

		public void RefreshMessages()
		{
			if (Game.IsInMainMode)
				UpdatePrivateMessageQueue();
			else
				UpdatePublicMessageQueue();
		}

		/// <summary>
		/// Being async void, it reports nothing to the caller; an unsuccessful or empty response
		/// leaves the queue unchanged.
		/// </summary>
		private async void UpdatePrivateMessageQueue()
		{
			Debug.Log("Updating private messages");
			var response = await ServerApi.GetAllMessages(Queue.LastMessageTime);
			if (!response.IsOk || response.Result == null)
				return;
			Queue.ProcessMessages(response.Result.messages);
			Debug.Log("Got private messages from server");
		}

		private async void UpdatePublicMessageQueue()
		{
			Debug.Log("Updating all messages");
			var messages = await ServerApi.GetPublicMessages(Queue.LastMessageTime, GymOwner.Owner.ProfileId);
			if (!messages.IsOk || messages.Result == null)
				return;
			Queue.ProcessMessages(messages.Result.messages);
			Debug.Log("Got all messages from server");
		}

		public MessageQueue Queue {get; private set;}
		[Inject] public IServerApi ServerApi {get; set;}
		[Inject] public IInjectionBinder Binder {get; set;}
		[Inject] public GymOwner GymOwner {get; set;}
		[Inject("Game")] public SignalScheduler SignalScheduler {get; set;}
		[Inject] public RefreshMessages RefreshMessagesRequest {get; set;}
        [Inject] public Game Game {get; set;}
	}
}
