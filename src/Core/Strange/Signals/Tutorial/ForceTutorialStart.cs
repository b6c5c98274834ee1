/*
 * Implicitly bindable signal passing one string to its listeners.
 */
using strange.extensions.signal.impl;

namespace GalraLio.MyGym.Core.Strange.Signals.Tutorial
{
    [Implements]
    public class ForceTutorialStart : Signal<string>
    {
        
    }
}
