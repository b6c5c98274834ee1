/*
 * Feature opener whose click opens the window type chosen in the inspector, with options that mark
 * the feature as coming soon.
 */
using DG.Tweening;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data.JuiceBar;
using GalraLio.MyGym.Data.RankAchievement;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.WindowTypes;
using GalraLio.Shared.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalraLio.MyGym.Presentation.Openers {
    public class ComingSoonOpener : FeatureOpener {
        [SerializeField, TypeSelect(typeof(WindowType))]
        string windowType;
        WindowType type {
            // The serialized string holds a type name picked with TypeSelect. A new instance is
            // created on every read.
            get { return GalraLio.Shared.Utils.TypeProperty.TypeHelper.CreateInstanceOf<WindowType>(windowType, false); }
        }

        [Inject]
        public WindowWithOptionsRequest WindowWithOptionsRequest { get; set; }

        protected override void OnClick(BaseEventData arg) {
            // The options carry IsComingSoon, so the opened window knows the feature is marked as
            // coming soon.
            WindowWithOptionsRequest.Dispatch(type,new FeatureLockedWindowOptions()
            {
                IsComingSoon = true
            });
        }
    }
}
