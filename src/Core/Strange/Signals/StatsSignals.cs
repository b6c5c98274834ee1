/*
 * Two implicitly bindable signals, each passing one int to listeners.
 */
using strange.extensions.signal.impl;

namespace GalraLio.MyGym.Core.Strange.Signals
{
    [Implements]
    public class RankUpdated : Signal<int> { }
    
    [Implements]
    public class DailyQuestsCountUpdated : Signal<int> { }
}
