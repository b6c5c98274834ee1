/*
 * Runs tutorial sequences and persists which ones have finished. On game start it builds the
 * pending list from the provider, dropping sequences already finished in savedData or not
 * available in the current game mode. It then injects each sequence and keeps those whose Init
 * returns true. StartTutorial runs a sequence and, if the sequence asks for it, hides the HUD and
 * disables saves. CompleteCurrentTutorial undoes those steps, records the id as finished,
 * schedules a save, and then picks the highest-priority needed sequence through a zero-delay
 * DelayedInvoke instead of within the completion call. Other systems use IsAnyTutorialRunning to
 * see whether currentTutorial is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.signal.impl;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.Presentation.Facades;

namespace GalraLio.MyGym.Logic.Tutorial
{
    public class LogicTutorial: GalraLio.MyGym.Logic.FacadesBase.LogicComponent<PresentationTutorial, LogicTutorial>,
        Serialization.IPersistent<TutorialSaveModel>
    {
        /// <summary>
        /// Set by StartTutorial and cleared by CompleteCurrentTutorial; null means no tutorial is
        /// running.
        /// </summary>
        private GalraLio.MyGym.Logic.Scenarios.Tutorial.TutorialSequence currentTutorial;
        public bool ForceBlockTutorialsStart{ get; set; }

        /// <summary>
        /// Pending sequences only; a sequence is removed once completed.
        /// </summary>
        private List<Scenarios.Tutorial.TutorialSequence> tutSequences = new List<Scenarios.Tutorial.TutorialSequence>();

        [Inject]
        public GalraLio.MyGym.Core.Strange.Signals.GameStarted GameStarted { get; set; }
        [Inject]
        public GalraLio.MyGym.Core.Strange.Signals.ChangeSaveBehaviour ChangeSaveBehaviour { get; set; }
        [Inject]
        public GalraLio.MyGym.Logic.Core.Game Game { get; set; }
        [Inject]
        public GalraLio.MyGym.Logic.Scenarios.Tutorial.ITutorialsProvider TutorialsProvider { get; set; }
        [Inject]
        public GalraLio.MyGym.Logic.Scenarios.IScenarioRunner ScenarioRunner { get; set; }
        [Inject]
        public GalraLio.MyGym.Core.Strange.Signals.Tutorial.ForceTutorialStart ForceTutorialStart {get; set;}
        [Inject]
        public GalraLio.MyGym.Core.Advertisements.TutorialStateProvider TutorialStateProvider { get; set; }

        /// <summary>
        /// This list is separate from tutSequences; it is filtered by finished ids and each entry
        /// gets OnDestroy in CleanUp.
        /// </summary>
        private List<TutorSequenceBase> sequences = new List<TutorSequenceBase>(32); 
        private int saveBlockersCount;
        private int hudBlockersCount;
        private bool saveLoaded;
        private bool initialStartComplete;
        private bool isInitialStart;
        
        //data
        private TutorialSaveModel savedData = new TutorialSaveModel();

        public PresentationTutorial Presenter { get { return presenter; } }
        public Serialization.Priority LoadPriority { get { return Serialization.Priority.Tutorial; } }
        public bool IsAnyTutorialRunning { get { return currentTutorial != null; } }
        public bool TutorialsEnabled { get { return !LocalDebugData.NoTutorialsMode; } }

        [PostConstruct]
        public void PostConstruct()
        {
            TutorialStateProvider.LogicTutorial = this;
        }

        protected override void CleanUp()
        {
            sequences.ForEach(i => i.OnDestroy());
            sequences.Clear();
        }

        public bool IsTutorialRunning<T>()
        {
            return currentTutorial is T;
        }

        /// <summary>
        /// True once no pending sequence of type T remains, which also holds for a T that was never
        /// available or whose Init failed.
        /// </summary>
        public bool IsTutorialFinished<T>()
        {
            return tutSequences.All(s => !(s is T));
        }
        
        
        /// <summary>
        /// Does nothing in no-tutorials mode. Among the needed sequences, the highest Priority
        /// wins, and ties keep list order because OrderByDescending is stable.
        /// </summary>
        public void StartNeededSequences()
        {
            if(!TutorialsEnabled) return;
            var neededSequence = tutSequences
                .Where(s => s.IsNeeded)
                .OrderByDescending(sequence => sequence.Priority)
                .FirstOrDefault();
                        
            if (neededSequence != null)
                StartTutorial(neededSequence.Id);
        }
        
        public override void OnGameStarted(bool isInitialSave)
        {
            base.OnGameStarted(isInitialSave);
            isInitialStart = isInitialSave;
            
            tutSequences = TutorialsProvider.GetSequences()
                .Where(sequence => !savedData.FinishedTutorials.Contains(sequence.Id))
                .Where(sequence => sequence.IsAvailableOn(Game.Mode))
                .ToList();

            foreach (Scenarios.Tutorial.TutorialSequence se in tutSequences)
            {
                Binder.injector.Inject(se, false);
            }
            // Sequences whose Init returns false are dropped for this session and can never be
            // started.
            tutSequences = tutSequences.Where(sequence => sequence.Init()).ToList();
            
            // Forced starts go through StartTutorial, which throws for an id that is not pending.
            ForceTutorialStart.AddListener(StartTutorial);
            ClearFinishedTutorials();
        }

        /// <summary>
        /// Throws when the id is not in the pending list, for example because it is already
        /// finished or was filtered out at game start.
        /// </summary>
        private void StartTutorial(string id)
        {
            Scenarios.Tutorial.TutorialSequence seqToStart = tutSequences.FirstOrDefault(sequence => sequence.Id == id);
            if (seqToStart == null)
            {
                throw new Exception($"Can not fnd tutorial '{id}'");
            }
            
            if (seqToStart.BlockHud)
                Presenter.SetHudState(false);
            if (seqToStart.NeedBlockGameSave)
                ChangeSaveBehaviour.Dispatch(Serialization.SaveBehaviour.SaveDisabled, Core.Saves.SaveBlockingContext.Tutorial);
            
            ScenarioRunner.Run(seqToStart);
            currentTutorial = seqToStart;
        }
        
        /// <summary>
        /// Requires a running tutorial, since currentTutorial is used without a null check. Saves
        /// are re-enabled only in main mode.
        /// </summary>
        public void CompleteCurrentTutorial()
        {
            ScenarioRunner.Stop(currentTutorial.Id);
            if(currentTutorial.NeedBlockGameSave && Game.IsInMainMode)
                ChangeSaveBehaviour.Dispatch(Serialization.SaveBehaviour.SaveEnabled, Core.Saves.SaveBlockingContext.Tutorial);
            if (currentTutorial.BlockHud)
                Presenter.SetHudState(true);
            
            // The id is recorded before the scheduled save, so the persisted model marks this
            // tutorial finished.
            savedData.FinishedTutorials.Add(currentTutorial.Id);
            tutSequences.Remove(currentTutorial);
            currentTutorial = null;
            ScheduleSave(Serialization.ScheduledSaveType.SaveOnThisFrame);

            Coroutiner.DelayedInvoke(StartNeededSequences, 0.0f);
        }

        private void ClearFinishedTutorials()
        {
            sequences = sequences.Where(sequence => !savedData.FinishedTutorials.Contains(sequence.ID)).ToList();
        }

        #region Serialization

        void GalraLio.MyGym.Logic.Serialization.IPersistent.InitDefaultData()
        {
        }

        /// <summary>
        /// Replaces savedData with the loaded model as a whole. Serialize returns the same
        /// instance, so later additions to FinishedTutorials are what gets saved.
        /// </summary>
        bool GalraLio.MyGym.Logic.Serialization.IPersistent<GalraLio.MyGym.Logic.Core.Saves.Data.Components.TutorialSaveModel>.Deserialize(
            GalraLio.MyGym.Logic.Core.Saves.Data.Components.TutorialSaveModel obj)
        {
            savedData = obj;
            return true;
        }

        GalraLio.MyGym.Logic.Core.Saves.Data.Components.TutorialSaveModel GalraLio.MyGym.Logic.Serialization.IPersistent<GalraLio.MyGym.Logic.Core.Saves.Data.Components.TutorialSaveModel>.Serialize()
        {
            return savedData;
        }

        void GalraLio.MyGym.Logic.Serialization.IPersistent.OnPreLoad()
        {
        }

        void GalraLio.MyGym.Logic.Serialization.IPersistent.OnLoaded(bool success)
        {
            this.saveLoaded = true; 
        }

        void GalraLio.MyGym.Logic.Serialization.IPersistent.OnPostLoad(TimeSpan timePassedSinceSave, DateTime loadTimeUTC)
        {
            ClearFinishedTutorials();
        }

        /// <summary>
        /// With no save to load, the default model is kept and treated as loaded.
        /// </summary>
        void GalraLio.MyGym.Logic.Serialization.IPersistent.OnLoadSkipped()
        {
            saveLoaded = true;
            ClearFinishedTutorials();
        }

        #endregion
    }
}
