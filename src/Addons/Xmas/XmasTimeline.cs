/*
 * Answers whether "now", taken from the assigned IDateTime, lies in each phase of the event.
 * Phases are built from the config's start, soft end and hard end. Each phase excludes its lower
 * bound and includes its upper bound. DateTime must be set before any property is read.
 */
using GalraLio.MyGym.Core;

namespace GalraLio.MyGym.Addons.Xmas
{
    public class XmasTimeline
    {
        public XmasTimeline(XmasTimelineConfig config)
        {
            Config = config;
        }

        public IDateTime DateTime { get; set; }
        public XmasTimelineConfig Config { get; set; }
        
        public virtual bool ItsTimeToUnpackGifts
        {
            // Unpacking runs from just after the soft end up to and including the hard end.
            get { return DateTime.Now > Config.SoftEndOfEvent && DateTime.Now <= Config.HardEndOfEvent; }
        }

        public virtual bool ItsTimeToShowXmasTreeAndSanta
        {
            // The tree and Santa show across the whole event, from start to hard end.
            get { return DateTime.Now > Config.StartOfChristmasEvent && DateTime.Now <= Config.HardEndOfEvent; }
        }

        public virtual bool ItsTimeToModifyQuestsRewards
        {
            // This covers the same window as the tutorial and gift-receiving checks: after the
            // start, up to the soft end.
            get { return DateTime.Now > Config.StartOfChristmasEvent && DateTime.Now <= Config.SoftEndOfEvent; }
        }

        public virtual bool ItsTimeToPresentChristmassTreeTutorial
        {
            get { return DateTime.Now > Config.StartOfChristmasEvent && DateTime.Now <= Config.SoftEndOfEvent; }
        }

        public bool TimeToUnpackGiftsIsOver
        {
            // This gives the same result as IsEventEnded.
            get { return DateTime.Now > Config.HardEndOfEvent; }
        }

        public bool IsEventStarted
        {
            get { return DateTime.Now > Config.StartOfChristmasEvent; }
        }

        public bool IsEventEnded
        {
            get { return DateTime.Now > Config.HardEndOfEvent; }
        }

        public bool ItsTimeToReceiveGifts
        {
            get { return DateTime.Now > Config.StartOfChristmasEvent && DateTime.Now <= Config.SoftEndOfEvent; }
        }
    }
}
