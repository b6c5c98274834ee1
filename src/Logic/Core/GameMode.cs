using System;

namespace GalraLio.MyGym.Logic.Core
{
    /// <summary>
    /// Playing one's own gym or visiting another's (the demo level). Flags, so that an element can
    /// name the modes it is shown in.
    /// </summary>
    [Flags]
    public enum GameMode
    {
        MainGame = 1,
        DemoLevel = 2
    }
}
