/*
 * Holds the command chain until every room's view reports IsReady, after announcing the
 * BuildingRooms loading step. Execute retains itself, checks the rooms once per awaited end of
 * frame, and releases as soon as none is still loading.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using strange.extensions.command.impl;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Rooms;
using GalraLio.MyGym.Logic.Rooms.Facade;
using UnityEngine;

namespace GalraLio.MyGym.Core.Strange.Commands.Startup {
	public class WaitForSceneBuildCompletionCommand: Command {
		[Inject]
		public IRoomManager RoomManager { get; set; }
		
		[Inject]
		public PerformingLoadingStep PerformingLoadingStep { get; set; }
	
		public override async void Execute() {
			PerformingLoadingStep.Dispatch(LoadingStep.BuildingRooms);
			
			Retain();
			
			while (SomeRoomsAreStillLoading()) {
				await new WaitForEndOfFrame();
			}
			
			Release();
		}

		bool SomeRoomsAreStillLoading() {
			// An empty room list makes Any return false, so the wait ends at once.
			return RoomManager.AllRooms.Any(room => !RoomManager.GetView(room.Type).IsReady);
		}
	}
}
