/*
 * Declares a window that queues modal confirm messages and reports whether one is shown and
 * whether the queue is empty. The first form passes the result to callbacks. The async form
 * returns a Task<bool> and uses showCancel to decide whether a cancel option appears.
 */
using System;
using System.Threading.Tasks;

namespace GalraLio.MyGym.View.UI
{
    public interface IModalConfirmWindow
    {
        void QueueModalConfirmMessage(string header, string text, Action onConfirm, string okButtonText = "OK",
            Action onCancel = null, string cancelButtonText = "Cancel", ModalConfirmWindow.IconType iconType = ModalConfirmWindow.IconType.Default);

        Task<bool> QueueModalConfirmMessageAsync(string header, string text, bool showCancel,
            string okButtonText = "OK", string cancelButtonText = "Cancel", ModalConfirmWindow.IconType iconType = ModalConfirmWindow.IconType.Default);

        bool isShown { get; }
        bool isQueueEmpty { get; }
    }
}
