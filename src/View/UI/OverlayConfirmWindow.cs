/*
 * Implements IModalConfirmWindow by forwarding each call and property to the ModalConfirmWindow
 * held by the scene's OverlayUi. Init, marked PostConstruct, must run before any other member,
 * because each member dereferences the window that Init looks up.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace GalraLio.MyGym.View.UI
{
    public class OverlayConfirmWindow : IModalConfirmWindow
    {
        private ModalConfirmWindow confirmView;

        [PostConstruct]
        public void Init()
        {
            // Takes the first active OverlayUi found; if there is none, reading its field throws a
            // null reference exception.
            confirmView = GameObject.FindObjectOfType<OverlayUi>().modalConfirmWindow;
        }

        public void QueueModalConfirmMessage(string header, string text, Action onConfirm, string okButtonText = "OK", Action onCancel = null,
            string cancelButtonText = "Cancel", ModalConfirmWindow.IconType iconType = ModalConfirmWindow.IconType.Default)
        {
            confirmView.QueueModalConfirmMessage(header, text, onConfirm, okButtonText, onCancel, cancelButtonText, iconType);
        }

        public Task<bool> QueueModalConfirmMessageAsync(string header, string text, bool showCancel, string okButtonText = "OK", string cancelButtonText = "Cancel",
            ModalConfirmWindow.IconType iconType = ModalConfirmWindow.IconType.Default)
        {
            return confirmView.QueueModalConfirmMessageAsync(header, text, showCancel, okButtonText, cancelButtonText, iconType);
        }

        public bool isShown => confirmView.isShown;
        public bool isQueueEmpty => confirmView.isQueueEmpty;
    }
}
