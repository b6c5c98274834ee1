/*
 * Instantiates scenarios under a scene object found by name and tracks them until they are
 * stopped. Init must run before Run, because Init sets the root and throws when that object is
 * missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GalraLio.MyGym.Logic.Scenarios
{
    public class ScenarioRunner : IScenarioRunner
    {
        private const string RootName = "Active Scenarios";
        private GameObject root;
        private readonly List<Scenario> activeScenarios = new List<Scenario>();
        public bool IsAnyScenarioRunning => activeScenarios.Any();

        /// <summary>
        /// Instantiates the prefab as a child of root without keeping its world position, so the
        /// prefab's local transform applies.
        /// </summary>
        public T Run<T>(T prefab) where T : Scenario
        {
            var scenario = UnityEngine.Object.Instantiate(prefab, root.transform, false);
            activeScenarios.Add(scenario);
            return scenario;
        }

        /// <summary>
        /// With duplicate ids only the first match is stopped; an unknown id makes First throw.
        /// </summary>
        public void Stop(string id)
        {
            var scenario = activeScenarios.First(s => s.Id == id);
            UnityEngine.Object.Destroy(scenario.gameObject);
            activeScenarios.Remove(scenario);
        }

        [PostConstruct]
        public void Init()
        {
            root = GameObject.Find(RootName);
            if (root == null)
            {
                throw new Exception($"ScenarioRunner error: could not find object '{RootName}'");
            }
        }
    }
}
