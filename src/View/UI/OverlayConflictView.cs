/*
 * Implements IConflictView by passing each call to the SaveConflictView that Init finds on the
 * scene's OverlayUi; Init must run before either show method.
 */
using System;
using GalraLio.MyGym.Core.Network;
using UnityEngine;

namespace GalraLio.MyGym.View.UI
{
    public class OverlayConflictView : IConflictView
    {
        private SaveConflictView conflictView;

        [PostConstruct]
        public void Init()
        {
            // Looked up once, and later calls reuse the stored view.
            conflictView = GameObject.FindObjectOfType<OverlayUi>().saveConflict;
        }

        public void ShowSocialConflict(ConflictViewData data, Action onUseCloud, Action onUseDevice)
        {
            conflictView.ShowSocialConflict(data, onUseCloud, onUseDevice);
        }

        public void Show(ConflictViewData data, Action onUseCloud, Action onUseDevice)
        {
            conflictView.Show(data, onUseCloud, onUseDevice);
        }
    }
}
