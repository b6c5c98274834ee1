/*
 * Finishes startup by applying the save held in SaveHolder to the game logic and entering the game
 * state. Execute awaits the save, so it retains itself for the whole sequence. After the save is
 * loaded, it prepares shops, enables the camera, dispatches the Game state and tells LogicGuard.
 * It then dispatches GameStarted, passing along whether the save is the initial one.
 */
using System;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Core.Saves.Data;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Logics;
using GalraLio.MyGym.Network.Messages;
using GalraLio.MyGym.View;
using GalraLio.MyGym.View.CameraHelpers;
using GalraLio.MyGym.View.UI;
using UnityEngine;

namespace GalraLio.MyGym.Core.Strange.Commands.Startup
{
    public class LaunchGameCommand : strange.extensions.command.impl.Command
    {
        [Inject]
        public strange.extensions.injector.api.IInjectionBinder Binder { get; set; }

        [Inject]
        public ISaver Saver { get; set; }

        [Inject]
        public GalraLio.MyGym.Logic.Core.Game Game { get; set; }

        [Inject]
        public ShoppingProvider Shop { get; set; }

        [Inject]
        public SaveHolder SaveHolder { get; set; }

        [Inject]
        public Messaging Messaging { get; set; }

        [Inject]
        public AppSettings AppSettings { get; set; }

        [Inject]
        public GameStarted GameStarted { get; set; }

        [Inject]
        public SwitchGameState SwitchGameState { get; set; }

        [Inject]
        public LogicGuard LogicGuard { get; set; }

        [Inject]
        public PerformingLoadingStep PerformingLoadingStep { get; set; }

        [Inject]
        public IAnalytics Analytics { get; set; }


        public async override void Execute()
        {
            Retain();

            var guiRoot = UnityEngine.Object.FindObjectOfType<GUIRoot>();
            guiRoot.windows.OnShowDefault();

            // ProcessSavesCommand and PrepareInitialSaveCommand both store their result in
            // SaveHolder with SetSave; this is where it is read back.
            SaveData saveData = await SaveHolder.RetreiveAsync();

            PerformingLoadingStep.Dispatch(LoadingStep.Launching);

            Saver.LoadFromSave(saveData);
            // IsInitial is recorded as the first-session flag and is also passed to LogicGuard and
            // GameStarted below.
            Game.IsFirstSession = saveData.IsInitial;

            Shop.PrepareShops();

            CameraController.instance.enabled = true;
            SwitchGameState.Dispatch(GameState.Game);
            LogicGuard.OnGameStarted(saveData.IsInitial);

            // Applies the in-game upload time slice from app settings once loading is over.
            QualitySettings.asyncUploadTimeSlice = AppSettings.Data.AsyncUploadTimeSliceInGame;
            GameStarted.Dispatch(saveData.IsInitial);

            Release();
        }
    }
}
