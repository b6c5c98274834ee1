/*
 * Base window for a locked-feature message that needs no view model; its text comes from the
 * options, where IsComingSoon selects the localized coming-soon string and otherwise the supplied
 * description is shown.
 */
using GalraLio.MyGym.Data;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.Windows.General;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI
{
    public abstract class FeatureLockedWindow : Window<EmptyWinowViewModel, FeatureLockedWindowOptions>
    {
        [SerializeField, EditorAssigned]
        protected Text description;

        public string Description
        {
            set { description.text = value; }
        }

        protected override bool ViewModelRequired
        {
            get { return false; }
        }

        [UsedImplicitly]
        public void ManualShow()
        {
            Show();
            Description = Loc.Get("idComingSoon");
        }

        protected override FeatureLockedWindowOptions DefaultOptions
        {
            // With IsComingSoon set, these options make ParseOptions show the coming-soon text.
            get
            {
                return new FeatureLockedWindowOptions {IsComingSoon = true};
            }
        }

        protected override void ParseOptions(FeatureLockedWindowOptions options)
        {
            // When IsComingSoon is false, options.Description is assigned as it is, including
            // null.
            if (options.IsComingSoon)
            {
                Description = Loc.Get("idComingSoon");
            }
            else
            {
                Description = options.Description;
            }
        }
    }
}
