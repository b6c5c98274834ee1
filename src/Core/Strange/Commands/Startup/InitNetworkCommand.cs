/*
 * Fetches boot data from the server at startup and, on success, applies it to the network
 * settings. Any other status shows a modal with a localized header and body, and its OK action
 * quits the app. For an unknown app version, OK first opens the store so the user can update.
 * Maintenance mode has its own message, and every other unlisted status gets a common one.
 */
using System;
using strange.extensions.command.impl;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Network.Core;
using GalraLio.MyGym.Core.Network.Requests;
using GalraLio.MyGym.Core.PlatformSpecific;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.View.UI;
using UnityEngine;

namespace GalraLio.MyGym.Core.Strange.Commands.Startup
{
    public class InitNetworkCommand : Command
    {
        [Inject]
        public NetworkSettings NetworkSettings { get; set; }
        [Inject]
        public IServerApi ServerApi { get; set; }
        [Inject]
        public PerformingLoadingStep PerformingLoadingStep { get; set; }
        [Inject]
        public IStoreOpener StoreOpener { get; set; }
        [Inject]
        public QuitFromApp QuitFromApp { get; set; }
        [Inject]
        public IModalConfirmWindow ModalConfirmWindow { get; set; }
    
        public override async void Execute()
        {
            // Awaited with no Retain, so the result is handled after Execute has already returned
            // to its caller.
            ApiResponse<GenericNetworkStatus, BootData> bootResponse = await ServerApi.GetBootData();

            GenericNetworkStatus status = bootResponse.ResponseStatus;
            string messageBodyHeader = null;
            string messageBody = null;
            string messageFooter = null;
            string messageFooterCustomTag = null;
            switch (status)
            {
            case GenericNetworkStatus.Success:
                // Only the success status hands the result to Process. A null result is skipped by
                // the null-conditional call.
                bootResponse?.Result?.Process(NetworkSettings);
                break;
            case GenericNetworkStatus.ServerInMaintenanceMode:
                messageBodyHeader = Loc.Get("BootParametersMaintenanceModeHeader");
                messageBody = Loc.Get("BootParametersMaintenanceModeBody");
                break;
            case GenericNetworkStatus.UnknownAppVersion:
                messageBodyHeader = Loc.Get("BootParametersWrongAppVersionHeader");
                messageBody = Loc.Get("BootParametersWrongAppVersionBody");
                messageFooter = Loc.Get("FooterUpdateGameNavigateToStore");
                messageFooterCustomTag = Loc.Get("FooterCustom");
                break;
            // Every status not listed above lands here with the common problem message.
            default:
                messageBodyHeader = Loc.Get("BootParametersCommonProblemHeader");
                messageBody = Loc.Get("BootParametersCommonProblemBody");
                break;
            }
		
            if (status != GenericNetworkStatus.Success)
            {
                Action onOk = () => QuitFromApp.Dispatch(doShowModalConfirmWindow: false);
                // For an unknown version the OK action opens the store before quitting.
                if (status == GenericNetworkStatus.UnknownAppVersion)
                {
                    onOk = () =>
                    {
                        StoreOpener.OpenStore();
                        QuitFromApp.Dispatch(doShowModalConfirmWindow: false);
                    };
                }
                // The footer labels fall back to OK and Retry. Only the unknown-version case sets
                // its own update and custom labels, and only the OK action gets a callback.
                ModalConfirmWindow.QueueModalConfirmMessage(
                    messageBodyHeader, 
                    messageBody, 
                    onOk, 
                    messageFooter ?? Loc.Get("FooterOK"), 
                    null, 
                    messageFooterCustomTag ?? Loc.Get("FooterRetry"), GalraLio.MyGym.View.UI.ModalConfirmWindow.IconType.Default);
            }
        }
    }
}
