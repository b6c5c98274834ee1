using System;
using System.Collections.Generic;
using GalraLio.MyGym.Core.Legal.Views;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.Windows.News;
using GalraLio.MyGym.View.UI.Windows.Offers;
using GalraLio.MyGym.View.UI.Windows.Tutorial;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace MyGym.Host
{
    /// <summary>
    /// The taps a player makes on what the start shows: accepts the terms of use and the consent to
    /// process personal data (the first start stops at them), and closes the special offer, the
    /// news and Lina's welcome (a new player's first tutorial) that open at start with their close
    /// button. Each tap is logged.
    /// </summary>
    public sealed class Player
    {
        // A popup is closed once it has been on screen for a few frames (a player reads it first).
        private const int FramesToRead = 5;

        private readonly HashSet<Object> tapped = new HashSet<Object>();
        private readonly List<string> taps = new List<string>();
        private readonly Dictionary<Object, int> seen = new Dictionary<Object, int>();

        /// <summary>What the player tapped so far, in order ("accepts the terms of use", ...).</summary>
        public IReadOnlyList<string> Taps => taps;

        /// <summary>Taps what is on screen now; true if it tapped something.</summary>
        public bool Look()
        {
            var terms = Object.FindObjectOfType<TermsOfUseWindowViewModel>();
            if (terms != null && terms.OnTermsAccepted != null && tapped.Add(terms))
            {
                Tap("accepts the terms of use");
                terms.OnAccepted();
                return true;
            }

            var consent = Object.FindObjectOfType<ConsentWindowViewModel>();
            if (consent != null && consent.Callback != null && tapped.Add(consent))
            {
                Tap("accepts the processing of personal data");
                consent.OnAcceptChosen();
                return true;
            }

            return Close(Object.FindObjectOfType<SpecialOffersWindow>(), "the special offer")
                || Close(Object.FindObjectOfType<NewsWindow>(), "the news")
                || Close(Object.FindObjectOfType<FullLinaWindow>(), "Lina's welcome");
        }

        private bool Close(UIBaseView window, string what)
        {
            if (window == null || !window.isVisible || tapped.Contains(window)) return false;
            seen[window] = seen.TryGetValue(window, out int frames) ? frames + 1 : 1;
            if (seen[window] < FramesToRead) return false;
            tapped.Add(window);
            var close = window.genericView.GetComponent<Button>("btnClose");
            if (close == null) return false;
            Tap("closes " + what);
            close.onClick.Invoke();
            return true;
        }

        private void Tap(string what)
        {
            taps.Add(what);
            Console.WriteLine("Player: " + what);
        }
    }
}
