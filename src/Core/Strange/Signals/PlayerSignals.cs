/*
 * Player-progress signals carrying ints or AccountChangedArgs. Every type here except
 * LevelUpSignal carries [Implements].
 */
using strange.extensions.signal.impl;
using GalraLio.MyGym.Logic.Player.Wallet;

namespace GalraLio.MyGym.Core.Strange.Signals
{
    public class LevelUpSignal : Signal<int>
    {
    }
    
    [Implements]
    public class LevelLoaded : Signal<int> { }
    
    [Implements]
    public class ExperienceChanged : Signal<int, int> { }
    
    [Implements]
    public class FitPointsUpdated : Signal<int>
    {
    }
    
    [Implements]
    public class AccountValueChanged : Signal<AccountChangedArgs> { }
}
