/*
 * Shows an icon for the current network status and, when a report is requested, opens a
 * confirmation window about it. A status change swaps the icon sprite and hint text, or hides the
 * whole object when networkStatusIcons has no entry for that status. A report opens a window
 * through the scene's GUIRoot. Both paths build the same localized header key.
 */
using System;
using GalraLio.InspectorHelpers;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Strange;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.View.UI.Base;
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;
using strange.extensions.mediation.impl;

namespace GalraLio.MyGym.View.UI.HUD.Elements
{
    public class InternetCheckerView : strange.extensions.mediation.impl.View {
        [SerializeField, EditorAssigned]
        protected RectTransform hintRoot;
        
        [SerializeField, EditorAssigned]
        protected Image icon;

        private UIHintBehaviour hint;
        
        [Inject]
        public NetworkStatusChanged NetworkStatusChanged { get; set; }
        
        [Inject]
        public INetworkStatusChecker NetworkStatusChecker { get; set; }
        
        [Inject]
        public ReportNetworkStatus ReportNetworkStatus { get; set; }
        
        [Inject]
        public ICoroutineProvider Coroutiner { get; set; }

        /// <summary>
        /// Maps each status to its sprite; the first matching entry wins, and a status without an
        /// entry hides this view.
        /// </summary>
        [ReorderableList]
        public GenericNetworkStatusIcon[] networkStatusIcons;
        
        [UsedImplicitly]
        protected override void Start() {
            base.Start();
            NetworkStatusChanged.AddListener(OnNetworkStatusChanged);
            ReportNetworkStatus.AddListener(OnReportNetworkStatus);

            // The hint component is optional; when present it is anchored to hintRoot and shown
            // without delay.
            hint = GetComponent<UIHintBehaviour>();
            
            if (hint != null) {
                hint.customTransform = hintRoot;
                hint.delay = 0;
            }

            // Applies the status already known at start, so the icon is right before any signal
            // fires.
            OnNetworkStatusChanged(NetworkStatusChecker.CurrentStatus);
        }

        [UsedImplicitly]
        protected override void OnDestroy() {
            // The null-conditional calls let this run even when the signals were never injected.
            NetworkStatusChanged?.RemoveListener(OnNetworkStatusChanged);
            ReportNetworkStatus?.RemoveListener(OnReportNetworkStatus);
        }

        void OnReportNetworkStatus(GenericNetworkStatus networkStatus) {
            // The window is opened from a zero-delay deferred call, and GUIRoot is looked up only
            // at that moment.
            Coroutiner.DelayedInvoke(() => {
                var guiRoot = FindObjectOfType<GUIRoot>();
                var networkStatusIndex = Array.FindIndex(networkStatusIcons, x => x.status == networkStatus);
                // The sprite stays null when the status has no icon entry.
                Sprite sprite = null;
                if(networkStatusIndex >= 0)
                    sprite = networkStatusIcons[networkStatusIndex].icon;
                // The header key joins the enum type name, the status name and Header, so a member
                // Foo reads GenericNetworkStatusFooHeader. The message key is the same for every
                // status.
                guiRoot.confirmWnd.OnCustom(Loc.Get($"{typeof(GenericNetworkStatus).Name}{networkStatus.ToString()}Header"), Loc.Get("inAppPurchaseNotAvailableMessage"), sprite: sprite);
            }, 0f);
        }
        
        void OnNetworkStatusChanged(GenericNetworkStatus lastNetworkStatus) {
            var networkStatusIndex = Array.FindIndex(networkStatusIcons, x => x.status == lastNetworkStatus);
            
            if(networkStatusIndex >= 0) {
                icon.sprite = networkStatusIcons[networkStatusIndex].icon;

                gameObject.SetActive(true);
                
                if (hint != null) {
                    hint.title = null;
                    hint.desc = Loc.Get($"{typeof(GenericNetworkStatus).Name}{lastNetworkStatus.ToString()}Header");
                }
            } else {
                // Deactivating hides the view but keeps its listeners, so a later status that has
                // an icon shows it again.
                gameObject.SetActive(false);
            }
        }
    }
}
