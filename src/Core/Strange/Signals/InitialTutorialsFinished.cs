/*
 * Declares a payload-free signal, so listeners take no arguments from Dispatch.
 */
using strange.extensions.signal.impl;

namespace GalraLio.MyGym.Core.Strange.Signals
{
    public class InitialTutorialsFinished : Signal { }
}
