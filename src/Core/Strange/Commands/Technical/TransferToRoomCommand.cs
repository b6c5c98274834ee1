/*
 * Base for commands that move the view to a named room and hold the chain until that room is
 * active. Subclasses supply RoomName. The coroutine asks the scene presenter's club interaction
 * provider for the transition.
 */
using System.Collections;
using strange.extensions.command.impl;
using GalraLio.MyGym.Presentation.Providers;
using UnityEngine;
using BasePresenter = GalraLio.MyGym.Presentation.Base.BasePresenter;

namespace GalraLio.MyGym.Core.Strange.Commands.Technical
{
	public abstract class TransferToRoomCommand: Command
	{
		private IClubInteractionProvider clubInteractionProvider;
		
		protected abstract string RoomName { get; }
	
		[Inject]
		public ICoroutineProvider Coroutiner { get; set; }
		
		public override void Execute()
		{
			Retain();
			Coroutiner.StartCoroutine(ExecuteActionInRoom(RoomName));
		}
		
		private IEnumerator ExecuteActionInRoom(string room)
		{
			clubInteractionProvider = Object.FindObjectOfType<BasePresenter>().clubInteractionProvider;
			clubInteractionProvider.TransitionToRoomRequest(room);

			// When the room is already active, the coroutine releases in the same frame without
			// waiting.
			if (clubInteractionProvider.activeRoomName != room) yield return new WaitUntil(() => clubInteractionProvider.activeRoomName == room);

			Release();
		}
	}
}
