/*
 * Loading-screen signals. One reports each LoadingStep, and the other four carry no payload.
 */
using strange.extensions.signal.impl;
namespace GalraLio.MyGym.Core.Strange.Signals
{
    public class PerformingLoadingStep : Signal<LoadingStep>
    {
        
    }
    public class ShowSplash : Signal { }
    public class RemoveSplash : Signal { }
    public class InitialStartUpSequence : Signal { }
    public class UsualStartupSequence : Signal { }
}
