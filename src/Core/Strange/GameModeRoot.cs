/*
 * Unity root object that builds and starts the game-mode context in Awake. On destruction, it
 * announces the context's removal through GameModeContextRemoved before the base teardown runs.
 */
using JetBrains.Annotations;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.framework.api;
using GalraLio.MyGym.Logic.Core;
using UnityEngine;
using IContext = strange.extensions.context.api.IContext;

namespace GalraLio.MyGym.Core.Strange
{
    public class GameModeRoot : CoroutinerContextView
    { 
        [Inject]
        public GameModeContextRemoved GameModeContextRemoved { get; set; }
        
        [Inject]
        public Game Game { get; set; }
        
        [UsedImplicitly]
        public void Awake()
        {
            context = new GameModeContext(this);
            context.Start();
        }
        
        [UsedImplicitly]
        public void Start()
        {
        }
        
        protected override void OnDestroy()
        {
            // Dispatching before base.OnDestroy lets listeners react while the base teardown has
            // not yet started.
            GameModeContextRemoved.Dispatch();
            base.OnDestroy();
        }
    }

    public class GameModeContextRemoved : strange.extensions.signal.impl.Signal
    {
    }
}
