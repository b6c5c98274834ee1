/*
 * Shows a confirm dialog with a header, text, icon, a confirm button and an optional cancel
 * button, and runs the matching callback when one is clicked. A message can be shown directly
 * through Show or put in a first-in, first-out queue where only the head entry is on screen. The
 * head entry's buttons are bound to wrapper handlers that drop the head, show the next entry and
 * then run the entry's own callback. The async variant uses the same queue and returns a task that
 * completes with true on confirm and false on cancel. Text, buttons and the icon are reached
 * through named elements of the generic view.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalraLio.InspectorHelpers;
using GalraLio.MyGym.View.UI.Base;
using UnityEngine;

namespace GalraLio.MyGym.View.UI
{
    public class ModalConfirmWindow : UIGenericMonoBehaviour, IModalConfirmWindow
    {
        /// <summary>
        /// Values index the icons array, so Default uses element 0 and NetworkConnection uses
        /// element 1.
        /// </summary>
        public enum IconType
        {
            Default = 0,
            NetworkConnection = 1
        }

        /// <summary>
        /// Holds the arguments of one queued message until it reaches the head of the queue and is
        /// shown.
        /// </summary>
        private class ModalConfirmQueueItem
        {
            public string header;
            public string text;
            public string okButtonText;
            public string cancelButtonText;
            public Action onConfirm;
            public Action onCancel;
            public IconType iconType;

            public ModalConfirmQueueItem(string header, string text, Action onConfirm,
                string okButtonText, Action onCancel, string cancelButtonText, IconType iconType)
            {
                this.header = header;
                this.text = text;
                this.onConfirm = onConfirm;
                this.okButtonText = okButtonText;
                this.onCancel = onCancel;
                this.cancelButtonText = cancelButtonText;
                this.iconType = iconType;
            }
        }

        /// <summary>
        /// Sprites are indexed by IconType value; a missing or null entry leaves the current icon
        /// unchanged.
        /// </summary>
        [ReorderableList(LabelsEnumType = typeof(IconType))]
        [SerializeField]
        protected Sprite[] icons;
        
        /// <summary>
        /// Callbacks of the dialog now on screen; they are cleared whenever the dialog is hidden or
        /// set up again.
        /// </summary>
        private Action onCancel = null;
        private Action onConfirm = null;

        /// <summary>
        /// Index 0 is the message on screen, and later entries wait in the order they were queued.
        /// </summary>
        private List<ModalConfirmQueueItem> modalConfirmQueue = new List<ModalConfirmQueueItem>(8);

        public bool isQueueEmpty => modalConfirmQueue.Count == 0;

        /// <summary>
        /// Reflects only this object's own active flag, not whether its parent is active.
        /// </summary>
        public bool isShown => gameObject.activeSelf;
        
        private bool btnOkOn { set { genericView.SetActive("btnConfirm", value); } }
        private bool btnCancelOn { set { genericView.SetActive("btnCancel", value); } }
        private string btnConfirmText { set { genericView.SetText("btnConfirmText", value); } }
        private string btnCancelText { set { genericView.SetText("btnCancelText", value); } }
        private string header { set { genericView.SetText("header", value); } }
        private string description { set { genericView.SetText("description", value); } }
        private Sprite spriteIcon { set { genericView.SetSprite("icon", value); } }

        /// <summary>
        /// Binds the buttons once, and each click then goes through OnCancelClick or
        /// OnConfirmClick.
        /// </summary>
        private void Awake()
        {
            genericView.SetButtonCallback("btnCancel", OnCancelClick);
            genericView.SetButtonCallback("btnConfirm", OnConfirmClick);
        }

        public void QueueModalConfirmMessage(string header, string text, Action onConfirm, string okButtonText = "OK", Action onCancel = null, string cancelButtonText = "Cancel",
            IconType iconType = IconType.Default)
        {
            modalConfirmQueue.Add(new ModalConfirmQueueItem(header, text, onConfirm, okButtonText, onCancel, cancelButtonText, iconType));

            // A count of 1 means the queue was empty, so the new message is shown at once;
            // otherwise it waits until the messages ahead of it are answered.
            if (modalConfirmQueue.Count == 1)
            {
                QueueFirstModalConfirmMessage();
            }
        }

        public Task<bool> QueueModalConfirmMessageAsync(string header, string text, bool showCancel, string okButtonText = "OK", string cancelButtonText = "Cancel", IconType iconType = IconType.Default)
        {
            var tcs = new TaskCompletionSource<bool>();

            // Confirm completes the task with true. With showCancel false the cancel callback is
            // null, so no cancel button appears and only confirm can complete the task.
            modalConfirmQueue.Add(new ModalConfirmQueueItem(
                header,
                text,
                onConfirm: () => tcs.SetResult(true),
                okButtonText,
                showCancel ? (() => tcs.SetResult(false)) : (Action)null,
                cancelButtonText,
                iconType));

            if (modalConfirmQueue.Count == 1)
            QueueFirstModalConfirmMessage();

            return tcs.Task;
        }
        
        public void Hide()
        {
            gameObject.SetActive(false);

            this.onCancel = null;
            this.onConfirm = null;
        }

        public void OnCancelClick()
        {
            // The callback is copied before the fields are cleared and the window hidden, so a
            // handler that opens a new dialog keeps its callbacks instead of having them wiped
            // afterwards.
            Action callback = onCancel;

            onCancel = null;
            onConfirm = null;

            Hide();

            callback?.Invoke();
        }

        public void OnConfirmClick()
        {
            // Same copy, clear, hide, invoke order as OnCancelClick, applied to the confirm
            // callback.
            Action callback = onConfirm;

            onCancel = null;
            onConfirm = null;

            Hide();

            callback?.Invoke();
        }

        public void Show(string header, string text, Action onConfirm, string okButtonText = "OK", IconType iconType = IconType.Default)
        {
            DisableAll();

            this.header = header;
            this.description = text;
            this.onConfirm = onConfirm;
            this.btnOkOn = true;
            // A null label falls back to OK.
            this.btnConfirmText = okButtonText == null ? "OK" : okButtonText;
            // This overload never offers a cancel button.
            this.btnCancelOn = false;
            SetIcon(iconType);

            Show();
        }

        public void Show(string header, string text, Action onConfirm, string okButtonText = "OK", Action onCancel = null, string cancelButtonText = "Cancel", IconType iconType = IconType.Default)
        {
            DisableAll();

            this.header = header;
            this.description = text;
            this.onConfirm = onConfirm;
            this.btnOkOn = true;
            this.btnConfirmText = okButtonText == null ? "OK" : okButtonText;

            // The cancel button appears only when both a callback and a label are given; otherwise
            // onCancel stays null from DisableAll.
            if (onCancel != null && cancelButtonText != null)
            {
                this.onCancel = onCancel;
                this.btnCancelOn = true;
                this.btnCancelText = cancelButtonText;
            }
            else
            {
                this.btnCancelOn = false;
            }

            SetIcon(iconType);

            Show();
        }

        private void DisableAll()
        {
            // Resets texts, the cancel button and the callbacks before each show so nothing
            // carries over; the icon is not reset here.
            btnConfirmText = string.Empty;
            btnCancelOn = false;

            header = string.Empty;
            description = string.Empty;

            genericView.SetActive("header", true);
            genericView.SetActive("description", true);

            onConfirm = null;
            onCancel = null;
        }

        private void Show()
        {
            // The parent is activated too, so the window needs a parent transform.
            gameObject.SetActive(true);
            transform.parent.gameObject.SetActive(true);
        }

        private void SetIcon(IconType iconType)
        {
            int typecastenIconType = (int)iconType;

            // The index must fall within the array and point to a non-null sprite; otherwise the
            // sprite from the previous show stays.
            if (icons != null && typecastenIconType < icons.Length && icons[typecastenIconType] != null)
                this.spriteIcon = icons[typecastenIconType];
        }

        /// <summary>
        /// Shows the head entry with wrapper callbacks. The cancel wrapper is passed only when the
        /// entry has its own cancel callback, so an entry without one gets no cancel button.
        /// </summary>
        private void QueueFirstModalConfirmMessage()
        {
            if (modalConfirmQueue.Count > 0)
            {
                var confirmQueueItem = modalConfirmQueue[0];
                
                Show(
                    confirmQueueItem.header, 
                    confirmQueueItem.text, 
                    OnModalMessageConfirm, 
                    confirmQueueItem.okButtonText, 
                    confirmQueueItem.onCancel == null  ? null : OnModalMessageCancel,
                    confirmQueueItem.cancelButtonText,
                    confirmQueueItem.iconType);
            }
        }

        private void OnModalMessageConfirm()
        {
            // The head's callback is read before removal, and the next message is shown before
            // that callback runs. The callback therefore sees a queue without its own entry and
            // may queue further messages.
            var onConfirm = modalConfirmQueue[0].onConfirm;

            modalConfirmQueue.RemoveAt(0);

            QueueFirstModalConfirmMessage();

            onConfirm?.Invoke();
        }

        private void OnModalMessageCancel()
        {
            // Mirrors OnModalMessageConfirm for the cancel button.
            var onCancel = modalConfirmQueue[0].onCancel;

            modalConfirmQueue.RemoveAt(0);

            QueueFirstModalConfirmMessage();

            onCancel?.Invoke();
        }
    }
}
