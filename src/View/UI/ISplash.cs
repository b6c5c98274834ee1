using System;

namespace GalraLio.MyGym.View.UI
{
    /// <summary>
    /// Declares a splash screen whose Show and Hide take optional completion callbacks. The
    /// progress value, progress text, progress visibility and tip visibility are each set
    /// separately.
    /// </summary>
    public interface ISplash
    {
        void Show(Action onComplete = null);
        void Hide(Action onComplete = null);
        void UpdateProgress(float value);
        void UpdateProgressText(string text);
        void ShowProgress(bool value);
        void ShowTip(bool value);
    }
}
