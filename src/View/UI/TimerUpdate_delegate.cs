/*
 * Declares a callback that returns a TimeSpan each time it is invoked.
 */
using System;

namespace GalraLio.MyGym.View.UI
{
    public delegate TimeSpan TimerUpdate_delegate();
}
