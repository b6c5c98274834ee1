/*
 * Requests the news window on click. The mailbox object's overhead UI action is sent to the same
 * request.
 */
using strange.extensions.mediation.impl;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.View.News;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.WindowTypes;
using GalraLio.MyGym.View.WheelOfFortune;
using UnityEngine;
using UnityEngine.EventSystems;
using JetBrains.Annotations;

namespace GalraLio.MyGym.Presentation.Openers
{
    public class NewsOpener : FeatureOpener
    {
        [Inject] public WindowRequestSignal WindowRequestSignal { get; set; }

        protected override void PrepareClickHandler()
        {
            base.PrepareClickHandler();

            var mailboxComponent = GetComponent<MailboxCityObject>();
            // Assigned only after the mode check in OnGameStarted passes, so the overhead action
            // is under that check too.
            mailboxComponent.overheadUiAction = () => OnClick(null);
        }

        protected override void OnClick(BaseEventData arg)
        {
            WindowRequestSignal.Dispatch(new NewsWindowType());
        }
    }
}
