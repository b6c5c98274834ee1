using System.Collections.Generic;

namespace GalraLio.MyGym.Logic.Scenarios.Tutorial
{
    /// <summary>
    /// Gives every tutorial sequence of the game.
    /// </summary>
    public interface ITutorialsProvider
    {
        List<TutorialSequence> GetSequences();
    }
}
