/*
 * Payload-free signals, all marked [Implements]. Listeners learn only that the event happened,
 * with no data about it.
 */
using strange.extensions.signal.impl;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.Core.Strange.Signals
{
    [Implements]
    public class StyleUpdated : Signal { }
    
    [Implements]
    public class StorageUpdatedSignal : Signal { }
    
    [Implements]
    public class BackButtonClicked : Signal { }
    
    [Implements]
    public class AchievementComplete : Signal { }
    
    [Implements]
    public class AchievementClaimed : Signal { }

    [Implements]
    public class WheelOfFortuneSpinFinished : Signal
    {
    }
}
