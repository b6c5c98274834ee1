/*
 * Shows a short text message by fading its CanvasGroup in, waiting showTime seconds, then fading
 * out.
 */
using DG.Tweening;
using JetBrains.Annotations;
using GalraLio.Utils;
using UnityEngine;
using UnityEngine.UI;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.Windows.Quests
{
    [RequireComponent(typeof(CanvasGroup))]
    public class QuickMessagePanel : MonoBehaviour
    {
        [SerializeField, EditorAssigned] private Text text;
        private bool isActive;
        private bool isDisposed;
        [SerializeField, EditorAssigned, Range(1f, 5f)] private float showTime = 3f;

        [Binding]
        public void Show(string message)
        {
            // Messages that arrive while one is showing are dropped; isActive clears only once the
            // fade-out has finished.
            if (isActive)
                return;

            isActive = true;
            text.text = message;
            CanvasGroup cg = GetComponent<CanvasGroup>();
            cg.FadeIn(0.2f);
            // The final true makes the delay ignore Time.timeScale, so it still elapses while the
            // game is paused or slowed.
            DOVirtual.DelayedCall(showTime, () =>
            {
                // The delayed call can outlive this object, so it skips the fade once OnDestroy
                // has run.
                if (!isDisposed)
                    cg.FadeOut(0.2f).OnComplete(() => isActive = false);
            }, true);
        }

        private void OnDestroy()
        {
            isDisposed = true;
        }
    }
}
