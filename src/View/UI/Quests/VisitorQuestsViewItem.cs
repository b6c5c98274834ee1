/*
 * Shows one of three layouts in a single list item. Each Set…Mode call first records the mode in
 * itemType and turns on only that mode's part, then fills the fields that part uses. Fields of the
 * hidden parts keep whatever they last showed. The skip button is hooked once in Awake and
 * forwards taps to skipHandler, whose subscribers are dropped whenever timer mode is set.
 */
using System;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Quests.Base;
using GalraLio.MyGym.View.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.Quests
{
    /// <summary>
    /// One row of the visitor quests: a visitor's objectives and reward (Normal), a visitor still
    /// on the way with the time left and a skip button (Timer), or the style level the next visitor
    /// needs (NextVisitor).
    /// </summary>
    public class VisitorQuestsViewItem : UIBaseViewListItem
    {
        public enum Type
        {
            Normal,
            Timer,
            NextVisitor
        }

        [SerializeField] protected GameObject normalPart;
        [SerializeField] protected GameObject timerPart;
        [SerializeField] protected GameObject nextVisitorPart;
        [SerializeField] protected Text nameText;
        [SerializeField] protected Text objectivesText;
        [SerializeField] protected QuestRewardView reward;
        [SerializeField] protected Text timeText;
        [SerializeField] protected Text skipPriceText;
        [SerializeField] protected Button skipButton;
        [SerializeField] protected Text nextVisitorText;
        [SerializeField] protected GameObject trainerClientMark;
        [SerializeField] protected GameObject selection;

        private bool isSelected;

        public event Action skipHandler;

        public Type itemType { get; private set; }

        public string time
        {
            set { timeText.text = value; }
        }

        public int skipPrice
        {
            set { skipPriceText.text = value.ToString(); }
        }

        public string visitorName
        {
            set { nameText.text = value; }
        }

        public bool isTrainerClient
        {
            set { trainerClientMark.SetActive(value); }
        }

        public override bool selected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                selection.SetActive(value);
            }
        }

        /// <summary>
        /// This hides the base Awake with new and still calls base.Awake first, so the base set-up
        /// runs before the skip listener is added.
        /// </summary>
        protected new void Awake()
        {
            base.Awake();
            // The lambda reads skipHandler on each tap, so handlers added or cleared later take
            // effect without rewiring the button.
            skipButton.onClick.AddListener(() => skipHandler?.Invoke());
        }

        public void SetNormalMode(int objectivesCount, int objectivesCompleted, QuestRewards rewards, bool shouldBecomeSportsman)
        {
            SetMode(Type.Normal);
            // Shown as completed over total; for example, 2 done of 5 gives 2/5.
            objectivesText.text = $"{objectivesCompleted}/{objectivesCount}";
            reward.SetRewards(rewards, shouldBecomeSportsman);
        }

        public void SetTimerMode()
        {
            SetMode(Type.Timer);
            // This drops every earlier subscriber, so a handler from a previous use of this item
            // never fires. Handlers must be added after this call.
            skipHandler = null;
        }

        public void SetNextVisitorMode(int styleLevel)
        {
            SetMode(Type.NextVisitor);
            nextVisitorText.text = Loc.Get("visitorQuestsNextVisitorStyle", styleLevel);
        }

        private void SetMode(Type type)
        {
            itemType = type;
            normalPart.SetActive(type == Type.Normal);
            timerPart.SetActive(type == Type.Timer);
            nextVisitorPart.SetActive(type == Type.NextVisitor);
        }
    }
}
