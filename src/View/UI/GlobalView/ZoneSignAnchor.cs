/*
 * Marks a zone's sign position, and creates or removes its sign when the global-view switch signal
 * fires. The listener is added in Start and removed in OnDestroy, where the null-conditional
 * covers a signal that was never injected.
 */
using JetBrains.Annotations;
using GalraLio.MyGym.Core.Assets;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Rooms.Types;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
namespace GalraLio.MyGym.View.UI.GlobalView
{
    public class ZoneSignAnchor : strange.extensions.mediation.impl.View
    {
        [Inject]
        public SwitchGlobalViewSignal SwitchGlobalViewSignal { get; set; }

        [SerializeField]
        [EditorAssigned]
        protected ZoneSign signPrefab;

        [SerializeField]
        [EditorAssigned]
        protected GameZone gameZone;

        ZoneSign sign;

        [UsedImplicitly]
        protected override void Start()
        {
            base.Start();
            SwitchGlobalViewSignal.AddListener(ShowSigns);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            SwitchGlobalViewSignal?.RemoveListener(ShowSigns);
        }

        void ShowSigns(bool show)
        {
            if (show)
            {
                // SetAnchor and SetZone run right after Instantiate, so both are set before the
                // sign's Start reads them.
                sign = Instantiate(signPrefab);
                sign.SetAnchor(this);
                sign.SetZone(gameZone);
            }
            else
            {
                // Hiding destroys the sign created by the latest show call.
                Destroy(sign.gameObject);
            }
        }
    }
}
