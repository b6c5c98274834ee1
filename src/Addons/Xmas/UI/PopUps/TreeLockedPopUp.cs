/*
 * Feeds a TimerIcon with the countdown to the start of the Christmas event, by acting as its
 * ITimedProcess. TimeLeft counts seconds from the injected UTC clock to the configured start, and
 * turns negative once the start has passed. TotalTime is always zero.
 */
using System;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.View.UI.HUD;
using UnityEngine;

namespace GalraLio.MyGym.Addons.Xmas.UI.PopUps
{
    [RequireComponent(typeof(TimerIcon))]
    public class TreeLockedPopUp : strange.extensions.mediation.impl.View, ITimedProcess
    {
        [Inject]
        public XmasTimeline XmasTimeline { get; set; }

        [Inject]
        public IDateTime DateTime { get; set; }

        protected override void Start()
        {
            base.Start();
            GetComponent<TimerIcon>()?.SetData(this);
        }


        public DateTime EndTime
        {
            get { return XmasTimeline.Config.StartOfChristmasEvent; }
        }

        public float TotalTime
        {
            get { return 0f; }
        }

        public float TimeLeft
        {
            get { return (float) (XmasTimeline.Config.StartOfChristmasEvent - DateTime.UtcNow).TotalSeconds; }
        }
    }
}
