/*
 * Supplies tutorial sequences and cut scenes by loading all assets of each type from the Resources
 * paths Scenarios/Tutorials and Scenarios/CutScenes. Each call returns a new list.
 */
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Logic.Tutorial.CutScenes;
using UnityEngine;

namespace GalraLio.MyGym.Logic.Scenarios.Tutorial
{
    public class ResourcesScenarioProvider : ITutorialsProvider, ICutScenesProvider
    {
        public List<TutorialSequence> GetSequences()
        {
            return Resources.LoadAll<TutorialSequence>("Scenarios/Tutorials").ToList();
        }

        public List<CutScene> GetCutScenes()
        {
            return Resources.LoadAll<CutScene>("Scenarios/CutScenes").ToList();
        }
    }
}
