using GalraLio.MyGym.Logic.Quests.SportQuest.SportLaneQuest;
using GalraLio.MyGym.Logic.Quests.SportQuest.SportLaneQuest.Facade;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI
{
    /// <summary>
    /// The sport lane: its quests with progress, reward and a claim button, or, between lanes, the
    /// time until new quests with a skip button. It follows the lane through the presenter while
    /// it shows.
    /// </summary>
    public class SportLaneQuestView : UIBaseView
    {
        [SerializeField] protected SportLaneQuestsList questsList;
        [SerializeField] protected GameObject cooldownPart;
        [SerializeField] protected Text cooldownTimeText;
        [SerializeField] protected Button skipCooldownButton;
        [SerializeField] protected Text skipCostText;

        private SportLaneQuestLogic logic;
        private SportLaneQuestPresenter presenter;

        public override WindowType Type => new SportLaneQuest();

        protected override void Awake()
        {
            base.Awake();
            skipCooldownButton.onClick.AddListener(() => logic.CurrentStateSkippable.TrySkipAsync());
        }

        protected override void OnShow()
        {
            logic = guiRoot.Binder.GetInstance<SportLaneQuestLogic>();
            presenter = FindObjectOfType<SportLaneQuestPresenter>();
            presenter.LaneUpdated += Refresh;
            Refresh();
            base.OnShow();
        }

        protected override void OnHide()
        {
            // The window manager hides every window once at start, before any was shown.
            if (presenter != null) presenter.LaneUpdated -= Refresh;
            base.OnHide();
        }

        protected void Update()
        {
            var lane = logic?.CurrentLaneQuest;
            if (lane == null || lane.State != LaneQuestState.WaitForNewQuests)
                return;

            // A cooldown that ran out while the game was closed is loaded with no timer.
            float secondsLeft = lane.CurrentStateTimer?.SecondsToFinish ?? 0f;
            cooldownTimeText.text = PrintHelper.GetTimeString(secondsLeft);
            if (secondsLeft <= 0f)
                presenter.FinishCooldown();
        }

        private void Refresh()
        {
            var lane = logic.CurrentLaneQuest;
            bool cooldown = lane.State == LaneQuestState.WaitForNewQuests;
            cooldownPart.SetActive(cooldown);
            if (cooldown && logic.CurrentStateSkippable?.SkipCost != null)
                skipCostText.text = logic.CurrentStateSkippable.SkipCost.value.ToString();

            var quests = cooldown ? new System.Collections.Generic.List<SingleSportLaneQuest>() : lane.GetQuestList();
            questsList.UpdateItemsCount(quests.Count);
            for (int i = 0; i < quests.Count; i++)
            {
                var item = questsList.items[i];
                item.idx = i;
                item.Fill(quests[i]);
                item.OnClickCallback = selected => presenter.Claim(selected.idx);
            }
        }
    }

    public class SportLaneQuestsList : UIViewSubList<SportLaneQuestViewItem>
    {
    }

    /// <summary>One lane quest: how many of its objectives are done, its reward; a tap claims it.</summary>
    public class SportLaneQuestViewItem : UIBaseViewListItem
    {
        [SerializeField] protected Text progressText;
        [SerializeField] protected QuestRewardView reward;
        [SerializeField] protected GameObject completedMark;

        public void Fill(SingleSportLaneQuest quest)
        {
            progressText.text = $"{quest.IterationsDone}/{quest.IterationsGoal}";
            reward.SetRewards(quest.Reward, false);
            completedMark.SetActive(quest.Completed);
        }
    }
}
