using System;
using System.Threading.Tasks;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.PlatformSpecific;
using GalraLio.MyGym.Core.Social;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.PlayerProfile;
using GalraLio.MyGym.Logic.Core.Saves.Data;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.View.UI;
using UnityEngine;

namespace GalraLio.MyGym.Logic.Core.Saves.Conflicts
{
	public class ManualSocialConflictSolver : ISocialConflictSolver
	{
		[Inject]
		public SavePipeline SavePipeline { get; set; }
		
		[Inject]
		public FriendsExpired FriendsExpired { get; set; }

		[Inject]
		public Session Session { get; set; }
		
		[Inject]
		public SaveHolder SaveHolder { get; set; }

		[Inject]
		public ChangeSaveBehaviour ChangeSaveBehaviour { get; set; }

		[Inject]
		public RestoreMyGym RestoreMyGym { get; set; }
		
		[Inject("Offline")]
		public ISaveIoWorker LocalSaver { get; set; }

		[Inject]
		public IServerApi ServerApi { get; set; }

		[Inject]
		public QuitFromApp QuitFromApp { get; set; }

		[Inject]
		public IConflictView ConflictView { get; set; }
		
		[Inject]
		public IStoreOpener StoreOpener { get; set; }
		
		[Inject]
		public IModalConfirmWindow ModalConfirmWindow { get; set; }
		
		[Inject]
		public Game Game { get; set; }

		private SocialNetworkType socialNetwork;
		private SaveModel conflictedSaveModel;
		private TaskCompletionSource<bool> tcs;
		private string idInNetwork;

		public async Task<bool> SolveSocialConflict(SocialNetworkType conflictedSocialNetwork, string conflictedSave, string idInNetwork)
		{
			tcs = new TaskCompletionSource<bool>();
			this.idInNetwork = idInNetwork;
			socialNetwork = conflictedSocialNetwork;

			var parsingResult = await SavePipeline.GetSaveModelAsync(new StringSaveReader(), conflictedSave);
			conflictedSaveModel = parsingResult.SaveModel;

			if (conflictedSaveModel.CameFromNewBuild)
			{
				var header = Loc.Get("SaveGameLoadingFailedHeader");
				var description = Loc.Get("StartupErrorOldClient");
				ModalConfirmWindow.QueueModalConfirmMessage(header, description, OnOpenStore, Loc.Get("UpdateGameButton"));
				return await tcs.Task;
			}

			var conflictedInfo = conflictedSaveModel.Meta();

			if (Game.IsFirstSession)
			{
				OnUseCloud();
				return await tcs.Task;
			}
			
			var localParsingResult = await SavePipeline.GetSaveModelAsync(LocalSaver);
			
			var localInfo = localParsingResult.SaveModel.Meta();
			var levels = new ExperienceLevels(DataTables.instance.experienceLevels);
			ConflictView.ShowSocialConflict(
				new ConflictViewData
				{
					DeviceLevel = localInfo.Level,
					DeviceExp = localInfo.Exp.ToString(),
					DeviceExpRatio = levels.GetExpRatio(localInfo.Exp, localInfo.Level),
					DeviceDateAgo = DateTime.UtcNow - localInfo.LastSave,

					CloudLevel = conflictedInfo.Level,
					CloudExp = conflictedInfo.Exp.ToString(),
					CloudExpRatio = levels.GetExpRatio(conflictedInfo.Exp, conflictedInfo.Level),
					CloudDateAgo = DateTime.UtcNow - conflictedInfo.LastSave
				},
				OnUseCloud,
				OnUseDevice
			);
			return await tcs.Task;
		}

		private async void OnUseDevice()
		{
			var response = await ServerApi.RelinkSocialNetworkAsync(socialNetwork, idInNetwork);

			if (response.IsOk)
			{
#if SW_IAP
				FacebookIntegrator.Instance.ResetExpirationDate();
#endif
			}

			tcs.SetResult(response.IsOk);
		}

		private async void OnUseCloud()
		{
			var response = await ServerApi.RestoreAccountFromSocialNetworkAsync(socialNetwork, idInNetwork);

			if (!response.IsOk)
			{
				tcs.SetResult(false);
				return;
			}

			tcs.SetResult(true);

			ChangeSaveBehaviour.Dispatch(SaveBehaviour.SaveDisabled, SaveBlockingContext.Reloading);
			SaveHolder.MakeSnapshot(new RemoteSaveData(conflictedSaveModel));
			
			Session.Logout();
			
			RestoreMyGym.Dispatch();
			
#if SW_IAP
			FacebookIntegrator.Instance.ResetExpirationDate();
#endif
		}

		private void OnOpenStore()
		{
			StoreOpener.OpenStore();
			QuitFromApp.Dispatch(false);
		}
	}
}
