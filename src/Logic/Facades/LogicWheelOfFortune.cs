/*
 * Holds the wheel-of-fortune state: counts of watched videos and of spins made, a cooldown timer,
 * the current wheel items, and a free-spin counter that lives only in memory. A round works like
 * this: RandomizeItems fills Items from the provider, IncViews counts each watched video, and Spin
 * picks an index by weight. GiveRewardForSpin can count the spin and then grants that item's
 * reward. Reaching SpinsMax spins starts a timer of SecondsToReset seconds, and ResetTimer clears
 * the timer and both counters. Through IPersistent, the pre-load, default and skipped-load paths
 * each create a fresh save model, and Deserialize replaces it. OnPostLoad repairs the loaded model
 * and advances the timer by the time spent offline.
 */
using System;
using System.Collections.Generic;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Logic.Statistics;
using GalraLio.MyGym.Logic.WheelOfFortune;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.View.UI;
using GalraLio.Utils;
using UnityEngine;

namespace GalraLio.MyGym.Logic.Facades
{
    public class LogicWheelOfFortune :
        LogicComponent<PresentationWheelOfFortune, LogicWheelOfFortune>,
        IPersistent<WheelOfFortuneSaveModel>
    {
        #region DI

        /// <summary>
        /// Limits, the reset period, the unlock level and the ad placement all come from this
        /// config row, which is read through the static DataTables instance on each access.
        /// </summary>
        private GalraLio.MyGym.Data.WheelOfFortune Configs => DataTables.instance.RewardedVideosPlacements.WheelOfFortune;

        [Inject] public IWheelItemsProvider WheelItemsProvider { get; set; }

        [Inject] public WheelOfFortuneSpinFinished WheelOfFortuneSpinFinished { get; set; }

        [Inject] public ShoppingProvider ShoppingProvider { get; set; }

        [Inject] public DataTables DataTables { get; set; }

        [Inject] public IRewarder Rewarder { get; set; }

        [Inject] public IPlayerProfileManager PlayerProfile { get; set; }
        [Inject] public LogicAdvertisements LogicAdvertisements { get; set; }

        #endregion

        #region Data properties

        private WheelOfFortuneSaveModel data;

        public int SpinsMade => data.SpinsMade;
        public int ViewsMade => data.ViewsMade;
        /// <summary>
        /// A null timer means no cooldown is running; CanSpin treats any non-null timer as
        /// blocking.
        /// </summary>
        public TimerFloat Timer => data?.Timer;

        #endregion

        #region Public methods

        /// <summary>
        /// The configured Views value caps spins here, and WofSavePostProcessor also uses it to cap
        /// stored views.
        /// </summary>
        public int SpinsMax => Configs.Views;
        public int SecondsToReset => Configs.Reset;

        public bool IsAvailable => PlayerProfile.level >= LevelOfUnlock;
        public int LevelOfUnlock => Configs.MinLevel;

        #region Propeyties

        public List<WheelItem> Items { get; private set; } = new List<WheelItem>();

        
        /// <summary>
        /// This counter is not part of WheelOfFortuneSaveModel, so Serialize never writes it and it
        /// starts at zero on each new instance.
        /// </summary>
        private int freeSpins;

        #endregion

        #region IPersistent

        public Priority LoadPriority => Priority.Simple;

        public void GiveFreeSpin()
        {
            freeSpins++;
        }

        public void CompleteFreeSpin()
        {
            // Clamped so that extra completions cannot push the count below zero.
            freeSpins = Math.Max(freeSpins - 1, 0);
        }

        public bool HasFreeSpins()
        {
            return freeSpins > 0;
        }

        public void RandomizeItems()
        {
            // Clearing and refilling in place keeps the same list instance, so any holder of Items
            // sees the new contents.
            Items.Clear();
            Items.AddRange(WheelItemsProvider.GetItems());
        }

        public int Spin()
        {
            // Each item is added with its own Weight, and the picked instance is mapped back to
            // its position below.
            var map = new Galralio.Base.Utils.WeightedMap<WheelItem>(new System.Random());
            
            foreach (var item in Items)
            {
                map.Add(item, item.Weight);
            }

            var picked = map.Get();
            
            // WheelItem defines no equality, so IndexOf matches the picked reference; the result
            // is checked for range in GiveRewardForSpin.
            return Items.IndexOf(picked);
        }

        public void GiveRewardForSpin(int idx, bool incrementSpins)
        {
            // The spin is counted before the index is checked, and counting can start the cooldown
            // timer through IncSpins.
            if (incrementSpins)
                IncSpins();

            if (0 <= idx && idx < Items.Count)
            {
                var item = Items[idx];
                // The reward is granted with no particle or explosion position.
                Rewarder.GiveReward(new RewardOptions
                {
                    Reward = item.Reward,
                    Particles = OptionalPosition.Empty,
                    Explosion = OptionalPosition.Empty
                });
            }
            else
            {
                Debug.LogError("LogicWheelOfFortune:OnItemSelected wrong idx");
            }
        }

        public bool IsRewardedVideoAvailable()
        {
            return LogicAdvertisements.IsRewardedVideoAvailable(Configs.PlacementStr, false);
        }

        public bool ShowRewardedVideo(Action<bool> callback)
        {
            return LogicAdvertisements.ShowRewardedVideo(callback, Configs.PlacementStr);
        }


        void IPersistent.InitDefaultData()
        {
            data = new WheelOfFortuneSaveModel();
        }

        bool IPersistent<WheelOfFortuneSaveModel>.Deserialize(WheelOfFortuneSaveModel obj)
        {
            // The loaded model is taken as it is; it is repaired later in OnPostLoad.
            data = obj;
            return true;
        }

        WheelOfFortuneSaveModel IPersistent<WheelOfFortuneSaveModel>.Serialize()
        {
            return data;
        }

        private string advertisementPlacement = "WheelOfFortune";

        #endregion

        #endregion

        void CreateTimer()
        {
            data.Timer = new TimerFloat(SecondsToReset);
            // The save is scheduled for this frame so the new cooldown is stored at once.
            ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
        }

        public void SpinEnded()
        {
            WheelOfFortuneSpinFinished.Dispatch();
        }

        /// <summary>
        /// Clearing the timer together with both counters lets a new round of views and spins
        /// begin.
        /// </summary>
        public void ResetTimer()
        {
            data.Timer = null;
            data.ViewsMade = 0;
            data.SpinsMade = 0;
            ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
        }

        public bool CanSpin()
        {
            // Example with SpinsMax 3: views 2 and spins 1 returns true; views 1 and spins 1
            // returns false; any running timer returns false.
            if (Timer != null) return false; //timer is still ticking
                return
                    ViewsMade > SpinsMade && //has enough spins
                    SpinsMade < SpinsMax; //did not reach maximum spins
        }

        public void IncSpins()
        {
            data.SpinsMade += 1;
            // With SpinsMax 3, going from spins 2 to 3 starts the cooldown, which saves this
            // frame; the SaveSoon below is scheduled as well.
            if (SpinsMade >= SpinsMax)
                CreateTimer();
            ScheduleSave(ScheduledSaveType.SaveSoon);
        }

        public void IncViews()
        {
            // There is no cap here; WofSavePostProcessor caps views to SpinsMax on the next load.
            data.ViewsMade += 1;
            ScheduleSave(ScheduledSaveType.SaveSoon);
        }

        
        void IPersistent.OnPostLoad(TimeSpan timePassedSinceSave, DateTime loadTimeUTC)
        {
            var postProcessor = new WofSavePostProcessor();
            // The repair runs before the fast-forward, so a timer that the repair creates also
            // gets the offline time applied to it.
            postProcessor.PostProcess(data, SpinsMax, SecondsToReset);
            data?.Timer?.FastForward((float) timePassedSinceSave.TotalSeconds);
            
            presenter.OnPostLoad();
        }

        void IPersistent.OnLoadSkipped()
        {
            data = new WheelOfFortuneSaveModel();
        }

        void IPersistent.OnPreLoad()
        {
            data = new WheelOfFortuneSaveModel();
        }

        void IPersistent.OnLoaded(bool success)
        {
        }
    }
}
