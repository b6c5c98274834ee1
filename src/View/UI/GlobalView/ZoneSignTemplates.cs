/*
 * Bindable sign templates, one per zone state; a ZoneInfoProvider's CurrentTemplate holds one of
 * them. The locked and unlock-ready templates carry no data. The unlocking template reads the time
 * left from a timed process. The storage template carries fill, upgrade and count values set by
 * its provider.
 */
using GalraLio.MyGym.Logic.Common;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.GlobalView
{
    [Binding]
    public abstract class ZoneSignTemplate
    {
    }

    [Binding]
    public class LockedZone : ZoneSignTemplate
    {
    }

    [Binding]
    public class AvailableForUnlockZone : ZoneSignTemplate
    {
    }

    [Binding]
    public class UnlockingZone : ZoneSignTemplate
    {
        private readonly GalraLio.MyGym.Logic.Common.SkipLogic.ITimedProcess timedProcess;

        [Binding]
        public string Text
        {
            get
            {
                var time = timedProcess.TimeLeft;
                // Under 1 left, for example 0.4, it shows the completed text rather than a timer.
                if (time < 1.0f)
                {
                    return MyGym.Data.Loc.Get("idCompleted");
                }
                return PrintHelper.GetTimeString(time);
            }
        }

        public UnlockingZone(GalraLio.MyGym.Logic.Common.SkipLogic.ITimedProcess timedProcess)
        {
            this.timedProcess = timedProcess;
        }
    }

    [Binding]
    public class StorageZone : ZoneSignTemplate
    {
        [Binding]
        public bool IsFull { get; set; }

        [Binding]
        public bool IsUpgradeAvailable { get; set; }

        [Binding]
        public string Text { get; set; }
    }
}
