using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Quests.DailyQuest;
using GalraLio.MyGym.Logic.Achievements;
using GalraLio.MyGym.View.UI;
using UnityEngine;

namespace GalraLio.MyGym.Logic.Quests.DailyQuest.Types
{
    /// <summary>
    /// Rewarded videos watched to the end. Videos are offered in many places, so there is no one
    /// place to lead to and the hint reports that.
    /// </summary>
    public class VideoAdDailyQuest : DailyQuest
    {
        public VideoAdDailyQuest(DailyQuestData data, IQuestRewardModifier<DailyQuest>[] modifiers = null)
            : base(data, modifiers)
        {
        }

        public override DailyQuestType DailyQuestType => DailyQuestType.VideoAd;
        public override string Title => Loc.Get("dailyQuestTypeVideoAdQuestSubTitle");
        public override Sprite Icon => Icons.General.VideoAd;

        public override void Subscribe()
        {
            StaticEvent<WatchAd.Delegate>.Event += OnWatchAd;
        }

        public override void Unsubscribe()
        {
            StaticEvent<WatchAd.Delegate>.Event -= OnWatchAd;
        }

        private void OnWatchAd()
        {
            CompleteStep();
        }

        public override QuestHintResult PerformHint()
        {
            return QuestHintResult.Error;
        }
    }
}
