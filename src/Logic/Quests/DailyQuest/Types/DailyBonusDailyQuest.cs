/*
 * Defines a daily quest that completes a step whenever the daily bonus is claimed. It listens to
 * the DailyBonusClaimed event rather than an injected signal.
 */
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data.Quests.DailyQuest;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.PlayerProfile.Events;
using GalraLio.MyGym.Logic.Quests;
using GalraLio.MyGym.Logic.Quests.Visitor;
using GalraLio.MyGym.View.UI;
using Newtonsoft.Json;
using UnityEngine;
using Object = System.Object;
using GalraLio.MyGym.Data;
using static GalraLio.MyGym.View.UI.Icons;
using GalraLio.MyGym.View.UI.WindowTypes;
using GalraLio.MyGym.Logic.Quests.Facade;

namespace GalraLio.MyGym.Logic.Quests.DailyQuest.Types
{
    public class DailyBonusDailyQuest : DailyQuest
    {
        public DailyBonusDailyQuest(DailyQuestData data, IQuestRewardModifier<DailyQuest>[] modifiers = null)
            : base(data, modifiers)
        {
        }
        [Inject]
        public WindowRequestSignal WindowRequestSignal { get; set; }

        public override DailyQuestType DailyQuestType => DailyQuestType.ClaimDailyReward;
        public override string Title => Loc.Get("dailyQuestTypeClaimDailyRewardQuestSubTitle");
        public override Sprite Icon => General.DailyBonus;

        /// <summary>
        /// Subscribe and Unsubscribe must attach and detach the same handler; a handler left
        /// attached keeps calling CompleteStep on this quest.
        /// </summary>
        public override void Subscribe()
        {
            DailyBonusClaimed.Event += OnDailyBonusClaimedEvent;
        }

        private void OnDailyBonusClaimedEvent()
        {
            CompleteStep();
        }

        public override void Unsubscribe()
        {
            DailyBonusClaimed.Event -= OnDailyBonusClaimedEvent;
        }

        /// <summary>
        /// Fails with Error when no daily bonus is available to claim. Otherwise it opens the daily
        /// bonus window and reports Ok.
        /// </summary>
        public override QuestHintResult PerformHint()
        {
            if (LogicQuests.DailyBonus.IsAvailable() == false)
            {
                return QuestHintResult.Error;
            }
            WindowRequestSignal.Dispatch(new GalraLio.MyGym.View.UI.WindowTypes.DailyBonus());
            return QuestHintResult.Ok;
        }
    }
}
