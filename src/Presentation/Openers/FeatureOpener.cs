/*
 * Base for scene objects that open a feature when clicked. After GameStarted fires, it installs
 * one PointerClick entry on the EventTrigger that calls the abstract OnClick. This happens only in
 * main mode or when activeInDemoMode is set. TryClick applies the same check to clicks made in
 * code.
 */
using JetBrains.Annotations;
using strange.extensions.mediation.impl;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace GalraLio.MyGym.Presentation.Openers
{
    [RequireComponent(typeof(EventTrigger))]
    public abstract class FeatureOpener : strange.extensions.mediation.impl.View
    {
        [Inject] public Game Game { get; set; }
        [Inject] public GameStarted GameStarted { get; set; }
        [SerializeField, EditorAssigned] protected bool activeInDemoMode;

        protected override void Start()
        {
            base.Start();
            GameStarted.AddListener(OnGameStarted);
        }

        protected virtual void OnGameStarted(bool arg)
        {
            if (Game.IsInMainMode || activeInDemoMode)
            {
                PrepareClickHandler();
            }
        }

        protected virtual void PrepareClickHandler()
        {
            var trigger = GetComponent<EventTrigger>();
            var onClickEvent = new EventTrigger.TriggerEvent();
            // Cleared first so repeated calls leave exactly one click entry.
            trigger.triggers.Clear();
            onClickEvent.AddListener(OnClick);
            trigger.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.PointerClick, callback = onClickEvent });
        }

        protected abstract void OnClick(BaseEventData arg);

        public void TryClick()
        {
            if (Game.IsInMainMode || activeInDemoMode)
            {
                // Clicks made in code pass null event data, so OnClick overrides must not rely on
                // arg.
                OnClick(null);
            }
        }
    }
}
