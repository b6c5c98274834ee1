/*
 * Lets a caller show a save conflict and be called back with the user's choice of cloud or device.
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
