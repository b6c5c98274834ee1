using System.Linq;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Providers;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.View.CameraHelpers;
using GalraLio.MyGym.View.News;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.MyGym.View.UI.Windows.News;
using UnityEngine;
using WindowType = GalraLio.MyGym.View.UI.WindowType;

namespace GalraLio.MyGym.Core.Strange.Commands.Game {
    /// <summary>
    /// On startup, flies the camera to the mailbox and opens the news window when there are unread
    /// messages.
    /// </summary>
    public class ShowNewsCommand : strange.extensions.command.impl.Command {

        [Inject]
        public INewsProvider NewsProvider { get; set; }

        [Inject]
        public WindowWithOptionsRequest WindowWithOptionsRequest { get; set; }

        [Inject]
        public ISplash Splash { get; set; }

        [Inject]
        public GalraLio.MyGym.Logic.Core.Game Game { get; set; }

        [Inject]
        public WindowClosed WindowClosedSignal { get; set; }
        
        [Inject]
        public NewsUpdated NewsUpdated { get; set; }

        [Inject]
        public LogicTutorial LogicTutorial { get; set; }

        public override async void Execute() {
            // Dispatched before the checks below, so listeners update even when the window is not
            // shown.
            NewsUpdated.Dispatch();

            if (Game.IsInMainMode == false || LogicTutorial.IsAnyTutorialRunning)
                return;

            if (NewsProvider.HasUnreadMessages) {
                // Retain keeps the command alive through the camera animation and the window.
                Retain();
                var mailbox = Object.FindObjectOfType<MailboxCityObject>();
                var camera = CameraController.instance;
                // The flight cannot be interrupted, so OnMailboxShown is sure to run and the
                // retained command is released. The code requires a mailbox in the scene.
                camera.Animate(new CameraMovement {Position = mailbox.transform.position, Interruptable = false, Zoom = 0.75f, OnComplete = OnMailboxShown});
                camera.CenterCameraOn(mailbox.transform.position);
            }
        }

        private void OnMailboxShown(bool b) {
            var data = NewsProvider.GetNews();
            // The window opens only if at least one entry should show on startup; otherwise the
            // command is released right away.
            if (data.All(entry => !entry.ShowOnStartup)) {
                Release();
                return;
            }

            // The listener is added before the window is requested so a close is never missed.
            WindowClosedSignal.AddListener(OnWindowClosed);
            WindowWithOptionsRequest.Dispatch(new View.UI.WindowTypes.NewsWindowType(), new NewsWindowOptions {allNews = data});
        }

        /// <summary>
        /// Any closed window releases the command, not only the news window.
        /// </summary>
        private void OnWindowClosed(WindowType type) {
            WindowClosedSignal.RemoveListener(OnWindowClosed);
            Release();
        }
    }
}
