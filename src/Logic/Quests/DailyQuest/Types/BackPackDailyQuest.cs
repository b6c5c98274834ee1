/*
 * Defines the DailyQuest-type quest, which advances a step each time a daily quest of any other
 * type is claimed. It offers no hint and no icon. The manager counts it for attention once it is
 * completed, and checks storage capacity before it can be claimed.
 */
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data.Quests.DailyQuest;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Quests;
using GalraLio.MyGym.Logic.Quests.Visitor;
using GalraLio.MyGym.View.UI;
using Newtonsoft.Json;
using UnityEngine;
using Object = System.Object;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.View.UI.WindowTypes;

namespace GalraLio.MyGym.Logic.Quests.DailyQuest.Types
{
    public class BackPackDailyQuest : DailyQuest
    {
        public BackPackDailyQuest(DailyQuestData data, IQuestRewardModifier<DailyQuest>[] modifiers = null)
            : base(data, modifiers)
        {
        }

        [Inject]
        public QuestClaimed<DailyQuest, DailyQuestData> DailyQuestClaimed { get; set; }

        public override DailyQuestType DailyQuestType => DailyQuestType.DailyQuest;
        public override string Title => Loc.Get("dailyQuestTypeDailyQuestQuestSubTitle");
        public override Sprite Icon => null;

        public override QuestHintResult PerformHint()
        {
            return QuestHintResult.Error;
        }

        public override void Subscribe()
        {
            DailyQuestClaimed.AddListener(OnDailyQuestClaimed);
        }

        /// <summary>
        /// Claims of this quest's own type are ignored, so claiming it does not advance it.
        /// </summary>
        private void OnDailyQuestClaimed(DailyQuest dailyQuest)
        {
            if (dailyQuest.DailyQuestType != DailyQuestType.DailyQuest)
            {
                CompleteStep();
            }
        }

        public override void Unsubscribe()
        {
            DailyQuestClaimed.RemoveListener(OnDailyQuestClaimed);
        }
    }
}
