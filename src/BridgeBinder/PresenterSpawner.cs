/*
 * A scene view that dispatches the injected scene-loaded signal on Start. When AddPresenters is
 * called, it spawns the main-game or the demo-level prefab as its child, chosen by
 * Game.IsInMainMode, and it destroys that instance when it is destroyed itself. Both injected
 * properties must be set before Start or AddPresenters run.
 */
using UnityEngine;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Core;
using JetBrains.Annotations;
using strange.extensions.mediation.impl;

namespace BridgeBinder {
    [DisallowMultipleComponent]
    public class PresenterSpawner : View {
        [SerializeField] [EditorAssigned] protected GameObject mainGamePrefab;
        [EditorAssigned] [SerializeField] protected GameObject demoLevelPrefab;

        [Inject]
        public GameSceneLoaded GameSceneLoaded { get; set; }

        [Inject]
        public Game Game { get; set; }

        private GameObject presentationInstance;

        protected override void Start() {
            base.Start();
            GameSceneLoaded.Dispatch();
        }

        public void AddPresenters() {
            // Passing false keeps the prefab's local position, rotation and scale relative to this
            // transform instead of preserving its world placement.
            presentationInstance =
                Instantiate(Game.IsInMainMode ? mainGamePrefab : demoLevelPrefab, transform, false);
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            if (presentationInstance != null) {
                Cleanup();
            }
        }

        private void Cleanup() {
            if (presentationInstance != null) {
                Destroy(presentationInstance);
                presentationInstance = null;
            }
        }
    }
}
