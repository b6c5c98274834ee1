using GalraLio.MyGym.Logic.Core;
using UnityEngine;

namespace GalraLio.MyGym.Logic.Scenarios.Tutorial
{
    /// <summary>
    /// A tutorial: a scenario prefab (its PlayMaker FSM holds the steps) that LogicTutorial starts
    /// when IsNeeded, the needed one with the highest Priority first. The serialized fields are set
    /// on the prefab.
    /// </summary>
    public abstract class TutorialSequence : Scenario
    {
        [SerializeField] public int priority;
        [SerializeField] public bool blockHud;
        [SerializeField] public bool needBlockGameSave;
        [SerializeField] public GameMode availableModes = GameMode.MainGame;

        public abstract bool IsNeeded { get; }

        public int Priority => priority;

        /// <summary>
        /// While it runs the HUD buttons are suspended.
        /// </summary>
        public bool BlockHud => blockHud;

        /// <summary>
        /// While it runs the game is not saved, so a restart replays it from the start.
        /// </summary>
        public bool NeedBlockGameSave => needBlockGameSave;

        public bool IsAvailableOn(GameMode mode)
        {
            return (availableModes & mode) != 0;
        }

        /// <summary>
        /// Called once per game after injection; false drops the sequence for this game.
        /// </summary>
        public virtual bool Init()
        {
            return true;
        }
    }
}
