/*
 * Runs the progress-accumulation phase of lane quests: it starts or resumes a time limit, watches
 * quest claims, and completes either with success once every quest is claimed or with failure when
 * time runs out. A fresh start sizes the limit at one day per objective list and resets the
 * sequence reward, while a restored start keeps the saved timer. The manager listens to
 * onStateCompleted to move on to the next state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.Data.Quests.SportQuest;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Quests.Base;


namespace GalraLio.MyGym.Logic.Quests.SportQuest.SportLaneQuest.Manager
{
    public class LaneQuestManagerCollectProgressState : LaneQuestManagerState
    {
        [Inject] public IPlayerProfileManager PlayerProfile { get; set; }
	    [Inject] public IAnalytics Analytics { get; set; }
        
        /// <summary>
        /// True when Start resumed a save that was already in this phase.
        /// </summary>
        private bool isStateRestored;
        /// <summary>
        /// Computed as an int and returned as a float, for example 3 lists give 3*60*60*24 = 259200
        /// seconds.
        /// </summary>
        private static readonly Func<int, float> CollectingTimeGetter = (questsCount) => questsCount * 60 * 60 * 24; // each quest for 1 day

        public override string DebugStateName => "Collect progress";

        /// <summary>
        /// oldData is dereferenced on both paths, so it must not be null; the restored path keeps
        /// the saved timer and skips the sequence reward reset and base.Start.
        /// </summary>
        public override void Start(LaneQuestSaveModel oldData)
        {
            if (oldData.questState == LaneQuestState.ProgressAccumulation)
            {
                isStateRestored = true;
                persistentData = oldData;

                LoadQuestFromPersistent();
                
                QuestClaimed.AddListener((OnQuestClaim));

                StartCoroutine(StateTimer());
            }
            else
            {
                isStateRestored = false;
                
                persistentData = oldData;

                // Sized by the number of objectiveDatas entries, so 2 entries give 172800 seconds.
                float seconds = CollectingTimeGetter(persistentData.objectiveDatas.Length);
                
                persistentData.questStateTimer = new TimerFloat(seconds);
                persistentData.questState = LaneQuestState.ProgressAccumulation;

                LoadQuestFromPersistent();
                
                QuestClaimed.AddListener((OnQuestClaim));

                StartCoroutine(StateTimer());
                
                SportLaneQuestLogic.ResetSequenceReward();

                base.Start(oldData);
            }
        }

        /// <summary>
        /// Called on every claim; the state completes only when every quest in the list is Claimed,
        /// and an empty list also passes because All returns true for no elements.
        /// </summary>
        private void OnQuestClaim(BaseQuestLogic<SingleSportLaneQuest, SportLaneQuestData> quest)
        {
            List<SingleSportLaneQuest> quests = LaneQuestLogic.GetQuestList();
            
            if (quests.All(q1 => q1.Claimed))
            {
                SportLaneQuestLogic.GenerateSequenceReward();
                
                persistentData.isLastProgressAccumulationFailed = false;
                onStateCompleted.Invoke();
            }
        }

        private IEnumerator StateTimer()
        {
            // Polled once per frame; a null timer ends the loop at once, so the state fails
            // immediately.
            while (persistentData.questStateTimer != null && persistentData.questStateTimer.SecondsToFinish > 0f)
            {
                yield return null;
            }
            
            Debug.Log("LaneQuests: state progress accumulation failed by timer...");
                
            persistentData.isLastProgressAccumulationFailed = true;
            onStateCompleted.Invoke();
        }

        public override void Release()
        {
            // Stopping the coroutines ends StateTimer, so a released state no longer reports a
            // timeout.
            StopAllCoroutines();
        }
        
        public override void FastForwardTimer(float totalSeconds)
        {
            // Nothing to advance before Start has set a timer.
            if (persistentData?.questStateTimer == null)
            {
                return;
            }

            persistentData.questStateTimer.FastForward(totalSeconds);

            // Remaining time of one second or less counts as finished, so the failure is reported
            // here rather than left to the frame loop.
            if (persistentData.questStateTimer.SecondsToFinish <= 1f)
            {
                // Both a state restored from save and a fresh one record the failure and report
                // analytics.
                if (isStateRestored)
                {
                    Debug.Log("LaneQuests: state progress accumulation failed by timer...");

                    persistentData.isLastProgressAccumulationFailed = true;
                    onStateCompleted.Invoke();
                
                    Analytics.GameEvent("Sport Lane Quest Failed",
                        new GameEventParam("Level", PlayerProfile.level)
                    );
                }
                else
                {
                    persistentData.isLastProgressAccumulationFailed = true;
                    onStateCompleted.Invoke();

                    Analytics.GameEvent("Sport Lane Quest Failed",
                        new GameEventParam("Level", PlayerProfile.level)
                    );
                }
            }
        }

        /// <summary>
        /// After the base load, each quest with a null or empty questTypeId takes the id at the
        /// same index in QuestTypeIds, e.g. quest 0 gets QuestTypeIds[0]; QuestTypeIds must have at
        /// least as many entries as questDatas.
        /// </summary>
        protected override void LoadQuestFromPersistent()
        {
            base.LoadQuestFromPersistent();
            
            // A null model or empty questDatas skips the id filling.
            if (persistentData != null && persistentData.questDatas.Length > 0)
            {
                for (int i = 0; i < persistentData.questDatas.Length; i++)
                {
                    SportLaneQuestData questData = persistentData.questDatas[i];
                    if (questData.questTypeId == null || questData.questTypeId == string.Empty)
                    {
                        questData.questTypeId = QuestTypeIds[i];
                    }
                }
            }
        }
    }
}
