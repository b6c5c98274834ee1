/*
 * Collects incoming messages, skipping ids already held, injecting each new one and calling
 * OnMessageArrived. Messages that are outdated while the game is in main mode are removed; the
 * rest are kept in Messages, whose earliest Date gives LastMessageTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GalraLio.MyGym.Logic.Core;
using strange.extensions.injector.api;

namespace GalraLio.MyGym.Network.Messages
{
	public class MessageQueue
	{
		[Inject]
		public IInjectionBinder Binder { get; set; }

		[Inject]
		public Game Game { get; set; }

		public bool IsMine => Game.IsInMainMode;

		/// <summary>
		/// An empty queue gives DateTime.MinValue.
		/// </summary>
		public DateTime LastMessageTime => Messages.Any()
			? Messages.Min(message => message.Date)
			: DateTime.MinValue;

		public List<Message> Messages => messages;

		private List<Message> messages = new List<Message>();

        public void ProcessMessages(IEnumerable<Message> messages)
        {
            foreach (var message in messages)
            {
                try
                {
                    // Only kept messages are checked, so a removed message with the same id would
                    // be processed again.
                    if (Messages.Any(msg => msg.Id == message.Id))
                    {
                        continue;
                    }

                    Binder.injector.Inject(message, false);
                    // OnMessageArrived runs before the outdated check, so it also runs for
                    // messages removed right after.
                    message.OnMessageArrived();

                    if (message.IsOutdated && IsMine)
                    {
                        message.Remove();
                    }
                    else
                    {
                        Messages.Add(message);
                    }
                }
                catch (Exception e)
                {
                    // A failure drops only that message; the loop goes on with the next one.
                    UnityEngine.Debug.LogError(e);
                }
            }
        }
    }
}
