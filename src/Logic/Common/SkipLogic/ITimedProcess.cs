using System;

namespace GalraLio.MyGym.Logic.Common.SkipLogic
{
    /// <summary>
    /// Something that runs for a time: its end, its whole length and what is left, in seconds.
    /// </summary>
    public interface ITimedProcess
    {
        DateTime EndTime { get; }

        float TotalTime { get; }

        float TimeLeft { get; }
    }
}
