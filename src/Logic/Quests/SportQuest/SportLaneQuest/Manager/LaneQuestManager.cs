/*
 * Drives the sport lane quest cycle as a small state machine of three state objects keyed by
 * LaneQuestState. PostConstruct injects and prepares each state, wires their completion events,
 * then starts in the tutorial state. On completion, tutorial or progress accumulation moves to
 * waiting for new quests, and waiting moves to progress accumulation; the outgoing state's save
 * model is handed to the incoming one. Callers read the active state's quest logic, skippable and
 * save model through the properties. They restore, fast-forward or restart it through the public
 * methods.
 */
using System;
using UnityEngine;
using strange.extensions.injector.api;
using UnityEngine.Events;
using System.Collections.Generic;
using Newtonsoft.Json;
using GalraLio.MyGym.Data.Quests.SportQuest;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;

namespace GalraLio.MyGym.Logic.Quests.SportQuest.SportLaneQuest.Manager
{
    /// <summary>
    /// Manage sport lane quests
    /// </summary>
    public class LaneQuestManager
    {
        [Inject] public IInjectionBinder Binder { get; set; }

        /// <summary>
        /// For qa panel
        /// </summary>
        public Func<bool> CanAutoFinishCooldown = () => false;
        
        /// <summary>
        /// Raised whenever a state's quest logic changes, and after the cooldown state completes
        /// whether or not the switch happened then.
        /// </summary>
        public readonly UnityEvent onQuestsUpdated = new UnityEvent();
        
        /// <summary>
        /// Holds one instance per LaneQuestState, filled once in PostConstruct; every indexer
        /// lookup below throws if currentState is not one of those three keys.
        /// </summary>
        private readonly Dictionary<LaneQuestState, LaneQuestManagerState> states =
            new Dictionary<LaneQuestState, LaneQuestManagerState>();
        
        /// <summary>
        /// Set when the cooldown finished but auto-finish was not allowed; FinishCooldownStateIfCan
        /// consumes it and performs the delayed switch.
        /// </summary>
        private bool readyToFininshCooldownState;
        private LaneQuestState currentState;

        public class LaneQuestPersistentData
        {
            /// <summary>
            /// The JSON key keeps this spelling, so renaming it would stop existing saves from
            /// filling this flag.
            /// </summary>
            [JsonProperty(PropertyName = "fisrtEnter")] public bool firstEnter = true;
            
            public SportLaneQuestData[] questDatas;
            
            public SportObjectiveData[][] objectiveDatas;
            
            public LaneQuestState questState;
            
            public MyGym.Core.Timer.TimerFloat questStateTimer;
            
            public bool isLastProgressAccumulationFailed;
        }

        #region Get Data

        public bool IsCurentQuestTutorial => currentState == LaneQuestState.Tutorial;

        public LaneQuestLogic CurrentLaneQuest => states[currentState].LaneQuestLogic;
        
        public ISkippable CurrentSkippable => states[currentState].Skippable;
        
        /// <summary>
        /// Save model of the active state; each switch passes it on to the next state, so all
        /// states share one model.
        /// </summary>
        private LaneQuestSaveModel persistentData => states[currentState].persistentData;

        #endregion

        #region Lifecycle

        [PostConstruct]
        public void PostConstruct()
        {
            states.Add(LaneQuestState.Tutorial, new LaneQuestManagerTutorialState());
            states.Add(LaneQuestState.WaitForNewQuests, new LaneQuestManagerCooldownState());
            states.Add(LaneQuestState.ProgressAccumulation, new LaneQuestManagerCollectProgressState());

            foreach (LaneQuestManagerState state in states.Values)
            {
                Binder.injector.Inject(state);

                state.Prepare();

                // The cooldown state gets its own completion handler so the move to progress
                // accumulation can wait for an explicit FinishCooldownStateIfCan call.
                if (state is LaneQuestManagerCooldownState)
                {
                    state.onStateCompleted.AddListener(() =>
                    {
                        if (CanAutoFinishCooldown != null && CanAutoFinishCooldown())
                        {
                            SwitchQuestState();
                        }
                        else
                        {
                            readyToFininshCooldownState = true;
                        }

                        onQuestsUpdated.Invoke();
                    });                    
                }
                else
                {
                    state.onStateCompleted.AddListener(SwitchQuestState);                    
                }

                state.onQuestLogicUpdated.AddListener(onQuestsUpdated.Invoke);
            }

            // Starts in the tutorial with no save data; RestoreData later replaces the state from
            // a save.
            SwitchQuestState(LaneQuestState.Tutorial, null);
        }
        
        public bool FinishCooldownStateIfCan()
        {
            // Locking on the instance keeps the state check, the flag reset and the switch
            // together if this is called from more than one thread.
            lock (this)
            {
                if (currentState != LaneQuestState.WaitForNewQuests || readyToFininshCooldownState == false)
                {
                    return false;
                }

                readyToFininshCooldownState = false;
                
                SwitchQuestState();
                return true;
            }
        }
        
        private void SwitchQuestState()
        {
            // From Tutorial or ProgressAccumulation the next state is WaitForNewQuests; from
            // WaitForNewQuests it is ProgressAccumulation.
            LaneQuestState next = currentState == LaneQuestState.Tutorial ||
                                  currentState == LaneQuestState.ProgressAccumulation
                ? LaneQuestState.WaitForNewQuests
                : LaneQuestState.ProgressAccumulation;
            LaneQuestManagerState laneQuestManagerState = states[currentState];
            
            SwitchQuestState(next, laneQuestManagerState.persistentData);
        }

        /// <summary>
        /// The outgoing state is released before the incoming one starts, so for example the
        /// collect-progress timer coroutine stops before another state begins.
        /// </summary>
        private void SwitchQuestState(LaneQuestState next, LaneQuestSaveModel data)
        {
            states[currentState].Release();
            
            currentState = next;
            
            states[currentState].Start(data);
        }

        #endregion

        #region Interface
	
        /// <summary>
        /// Jumps straight to the state recorded in the save and hands it the whole model, bypassing
        /// the normal transition order.
        /// </summary>
        public void RestoreData(LaneQuestSaveModel laneQuestPersistentData)
        {
            SwitchQuestState(laneQuestPersistentData.questState, laneQuestPersistentData);
        }

        public LaneQuestSaveModel GetPersistentData()
        {
            return persistentData;
        }

        public void PushTimer(TimeSpan timeSpan)
        {
            LaneQuestManagerState managerState = states[currentState];
            // The state timer counts seconds as a float, so a 90-minute span becomes 5400.
            managerState.FastForwardTimer((float) timeSpan.TotalSeconds);
        }
        
        #endregion

        #region QA

        public void StartTutorialQuest()
        {
            SwitchQuestState(LaneQuestState.Tutorial, null);
        }

        #endregion
    }
}
