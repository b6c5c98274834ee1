/*
 * Declares a view that shows conflict data, and takes one action for using the cloud and another
 * for using the device.
 */
using System;
using GalraLio.MyGym.Core.Network;

namespace GalraLio.MyGym.View.UI
{
    public interface IConflictView
    {
        void ShowSocialConflict(ConflictViewData data, Action onUseCloud, Action onUseDevice);
        void Show(ConflictViewData data, Action onUseCloud, Action onUseDevice);
    }
}
