/*
 * Downloads another player's save and installs it as the current save so that gym can be shown. It
 * fetches through the worker named Friend for the injected player's profile. A failed or empty
 * download, or a save flagged CameFromNewBuild, ends in a modal whose buttons remove the splash
 * and fail the chain. The newer-build modal also offers to open the store.
 */
using System;
using System.Runtime.CompilerServices;
using strange.extensions.command.impl;
using GalraLio.MyGym.Core.Network.Friends;
using GalraLio.MyGym.Core.PlatformSpecific;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Core.Saves.Data;
using GalraLio.MyGym.Logic.Rooms;
using GalraLio.MyGym.View.UI;

namespace GalraLio.MyGym.Strange.Commands.Technical.Reloading {
	public class LoadAndCheckAnotherGymCommand : Command {
		[Inject]
		public Player Player { get; set; }
		
		[Inject]
		public IStoreOpener StoreOpener { get; set; }
		
		[Inject]
		public GymOwner GymOwner { get; set; }
		
		[Inject("Friend")]
		public ISaveIoWorker Worker { get; set; }
		
		[Inject]
		public ISaver Saver { get; set; }
		
		[Inject]
		public SavePipeline SavePipeline { get; set; }
		
		[Inject]
		public SaveHolder SaveHolder { get; set; }
		
		[Inject]
		public RemoveSplash RemoveSplash { get; set; }
		
		[Inject]
		public PerformingLoadingStep PerformingLoadingStep { get; set; }
		
		[Inject]
		public Game Game { get; set; }
		
		[Inject]
		public IModalConfirmWindow ModalConfirmWindow { get; set; }

		public override async void Execute() {
			Retain();

			PerformingLoadingStep.Dispatch(LoadingStep.DownloadingFriend);
			
			// The chain stays retained across this await, so later commands wait for the download.
			var result = await SavePipeline.GetSaveModelAsync(Worker, Player.ProfileId);
			
			if (result.HasErrors || result.IsEmpty) {
				NotifyUserAboutError();
				return;
			}

			// This check runs only after errors and emptiness are ruled out, so SaveModel is read
			// only from a result that has content.
			if (result.SaveModel.CameFromNewBuild) {
				NotifyUserAboutNewVersion();
				return;
			}
			
			// The viewed player becomes the gym owner before the remote save is set.
			GymOwner.Owner = Player;

			// Snapshotting only in main mode keeps the player's own game restorable later; outside
			// main mode MakeSnapshot is not called here.
			if (Game.IsInMainMode) {
				SaveHolder.MakeSnapshot(Saver.CreateSave());
			}
			
			SaveHolder.SetSave(new RemoteSaveData(result));

			Release();
		}
		
		/// <summary>
		/// Fail is called only when the user confirms the modal, so until then the chain stays
		/// retained and does not proceed.
		/// </summary>
		void NotifyUserAboutError() {
			var header = Loc.Get("SaveGameDemoLoadingFailedHeader");
			var message = Loc.Get("SaveGameDemoLoadingFailedMessage");
			ModalConfirmWindow.QueueModalConfirmMessage(header, message, () => {
				RemoveSplash.Dispatch();
				Fail();
			}, Loc.Get("idReturn"));
		}
		
		void NotifyUserAboutNewVersion() {
			var header = Loc.Get("SaveGameDemoLoadingFailedHeader");
			var message = Loc.Get("FriendsGymErrorOldClient");
			// The first callback is the return button and the second is the update button; both
			// remove the splash and fail the chain.
			ModalConfirmWindow.QueueModalConfirmMessage(header, message, () => {
				RemoveSplash.Dispatch();
				Fail();
			}, Loc.Get("idReturn"), 
				() => {
					StoreOpener.OpenStore();
				
					RemoveSplash.Dispatch();
					Fail();
				}, 
				Loc.Get("UpdateGameButton"));
		}
	}
}
