using System.Collections.Generic;
using GalraLio.MyGym.Logic.Tutorial.CutScenes;

namespace GalraLio.MyGym.Logic.Scenarios.Tutorial
{
    /// <summary>
    /// Gives every cut scene of the game.
    /// </summary>
    public interface ICutScenesProvider
    {
        List<CutScene> GetCutScenes();
    }
}
