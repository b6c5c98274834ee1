using System;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI
{
    /// <summary>
    /// The loading screen: the loader scene's "Splash" object, with a "Progress" child (a Slider,
    /// holding a "ProgressText" Text) and a "Tip" child showing a loading tip. It is looked up on
    /// first use and kept, since the screen lives for the whole run; without it only the callbacks
    /// run.
    /// </summary>
    public class SplashWithTips : ISplash
    {
        private GameObject view;
        private Slider progressBar;
        private Text progressText;
        private GameObject tip;

        private GameObject View
        {
            get
            {
                if (view == null)
                {
                    view = GameObject.Find("Splash");
                    if (view != null)
                    {
                        progressBar = view.transform.Find("Progress")?.GetComponent<Slider>();
                        progressText = view.transform.Find("Progress/ProgressText")?.GetComponent<Text>();
                        tip = view.transform.Find("Tip")?.gameObject;
                    }
                }

                return view;
            }
        }

        public void Show(Action onComplete = null)
        {
            View?.SetActive(true);
            onComplete?.Invoke();
        }

        public void Hide(Action onComplete = null)
        {
            View?.SetActive(false);
            onComplete?.Invoke();
        }

        /// <summary>
        /// The loading progress from 0 to 1.
        /// </summary>
        public void UpdateProgress(float value)
        {
            if (View != null && progressBar != null)
            {
                progressBar.value = value;
            }
        }

        public void UpdateProgressText(string text)
        {
            if (View != null && progressText != null)
            {
                progressText.text = text;
            }
        }

        public void ShowProgress(bool value)
        {
            if (View != null && progressBar != null)
            {
                progressBar.gameObject.SetActive(value);
            }
        }

        public void ShowTip(bool value)
        {
            if (View != null && tip != null)
            {
                tip.SetActive(value);
            }
        }
    }
}
