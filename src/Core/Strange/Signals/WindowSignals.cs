/*
 * Window signals keyed by WindowType. WindowWithOptionsRequest also passes IWindowOptions, and
 * WindowHideRequest has no payload. All carry [Implements].
 */
using strange.extensions.signal.impl;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.Core.Strange.Signals
{
    [Implements]
    public class WindowRequestSignal : Signal<WindowType> { }
    
    [Implements]
    public class WindowClosed : Signal<WindowType> { }
    
    [Implements]
    public class WindowOpened : Signal<WindowType> { }
    
    [Implements]
    public class WindowWithOptionsRequest : Signal<WindowType, IWindowOptions> { }
    
    [Implements]
    public class WindowHideRequest : Signal {}
}
