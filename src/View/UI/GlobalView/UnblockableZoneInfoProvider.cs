/*
 * Base for zone providers whose sign depends on a feature-availability check. Refresh maps the
 * subclass's CanUseFeatureResult type to a sign template. Only a usable feature shows status
 * icons. Other states pick a locked, unlock-ready or countdown template, and subclasses supply
 * both the availability result and the timed process.
 */
using GalraLio.MyGym.Logic;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Logic.PlayerProfile;

namespace GalraLio.MyGym.View.UI.GlobalView
{
    public abstract class UnblockableZoneInfoProvider : ZoneInfoProvider
    {
        [Inject]
        public IPlayerProfileManager Profile { get; set; }

        public override void Refresh()
        {
            var available = FeatureAvailable;
            switch (available.Type)
            {
                case CanUseFeatureResult.ResultType.CanUse:
                    ShowStatusIcons();
                    break;
                case CanUseFeatureResult.ResultType.AvailableForUnlock:
                    CurrentTemplate = new AvailableForUnlockZone();
                    break;
                // A pending feature falls back to the locked template when the subclass has no
                // timed process, as the sport agency's null process does.
                case CanUseFeatureResult.ResultType.Pending:
                    var timed = TimedProcess;
                    if (timed != null)
                    {
                        CurrentTemplate = new UnlockingZone(timed);
                        break;
                    }
                    CurrentTemplate = new LockedZone();
                    break;
                default:
                    CurrentTemplate = new LockedZone();
                    break;
            }
        }

        protected abstract CanUseFeatureResult FeatureAvailable { get; }
        protected abstract ITimedProcess TimedProcess { get; }
    }
}
