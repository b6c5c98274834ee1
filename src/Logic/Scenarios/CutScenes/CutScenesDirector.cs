/*
 * Loads the cut scenes once after injection and starts one by id. The runner instantiates the
 * matching prefab, and the new instance, not the prefab, is played and returned. First throws
 * InvalidOperationException when no cut scene has that id.
 */
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Logic.Scenarios.Tutorial;
using GalraLio.MyGym.Logic.Tutorial.CutScenes;

namespace GalraLio.MyGym.Logic.Scenarios.CutScenes
{
    public class CutScenesDirector
    {
        [Inject] public ICutScenesProvider CutScenesProvider { get; set; }
        [Inject] public IScenarioRunner ScenarioRunner { get; set; }

        private List<CutScene> cutScenes;

        [PostConstruct]
        public void Init()
        {
            cutScenes = CutScenesProvider.GetCutScenes();
        }

        public CutScene Run(string id)
        {
            var started = ScenarioRunner.Run(cutScenes.First(cutScene => cutScene.Id == id));
            started.Play();
            return started;
        }
    }
}
