/*
 * Two write-only views: HUDVisitorPanel holds the card's widgets, and HUDVisitorTask is one row of
 * its tasks array. A presenter sets the properties. Awake forwards the three button clicks to
 * delegate fields that start null, and PresentationPersonManager's Start fills the claim and kick
 * delegates so they act on the selected visitor. The portrait setter hides the previous portrait
 * before showing the new one.
 */
using System;
using GalraLio.MyGym.Logic.Quests.Base;
using GalraLio.MyGym.View.Actors.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.HUD.PersonPanel
{
    /// <summary>
    /// The selected visitor's card: name, portrait, up to three quest tasks, the reward, and the
    /// trainer, claim and kick buttons as the presenter allows them.
    /// </summary>
    public class HUDVisitorPanel : MonoBehaviour
    {
        [SerializeField] protected Text nameText;
        [SerializeField] protected Transform portraitHolder;
        [SerializeField] protected Image background;
        [SerializeField] protected Button assignTrainerButton;
        [SerializeField] protected GameObject workingWithTrainer;
        [SerializeField] protected GameObject trainerNotAvailable;
        [SerializeField] protected GameObject noTrainerWithSkill;
        [SerializeField] protected Button claimButton;
        [SerializeField] protected Button kickButton;
        /// <summary>
        /// The number of task rows is fixed in the inspector. Rows beyond a quest's tasks are
        /// expected to be marked empty.
        /// </summary>
        [SerializeField] protected HUDVisitorTask[] taskViews = new HUDVisitorTask[0];
        [SerializeField] protected QuestRewardView reward;

        private CharacterPortrait shownPortrait;

        public Action OnAssignTrainer;

        /// <summary>
        /// Assigned by the person presenter to claim the quest of the selected character.
        /// </summary>
        public OnClaimRequest OnClaimRequest;

        public OnKickRequest OnKickRequest;

        public HUDVisitorTask[] tasks => taskViews;

        public string personName
        {
            set { nameText.text = value; }
        }

        public CharacterPortrait portrait
        {
            set
            {
                // Setting null hides the current portrait without showing another.
                if (shownPortrait != null)
                    shownPortrait.Hide();
                shownPortrait = value;
                if (value != null)
                    value.Show(portraitHolder);
            }
        }

        public Color bgColor
        {
            set { background.color = value; }
        }

        public bool btnAssignTrainerOn
        {
            set { assignTrainerButton.gameObject.SetActive(value); }
        }

        public bool workingWithTrainerOn
        {
            set { workingWithTrainer.SetActive(value); }
        }

        /// <summary>
        /// Despite the btn prefix, this property and the next switch plain objects, not buttons.
        /// </summary>
        public bool btnTrainerNotAvailable
        {
            set { trainerNotAvailable.SetActive(value); }
        }

        public bool btnNotTrainerWithSkill
        {
            set { noTrainerWithSkill.SetActive(value); }
        }

        public bool btnClaimOn
        {
            set { claimButton.gameObject.SetActive(value); }
        }

        public bool btnKickOn
        {
            set { kickButton.gameObject.SetActive(value); }
        }

        protected void Awake()
        {
            assignTrainerButton.onClick.AddListener(() => OnAssignTrainer?.Invoke());
            // The lambdas read the delegate fields at click time, so assigning them after Awake
            // still takes effect.
            claimButton.onClick.AddListener(() => OnClaimRequest?.Invoke());
            kickButton.onClick.AddListener(() => OnKickRequest?.Invoke());
        }

        public void SetQuestReward(QuestRewards rewards, bool shouldBecomeSportsman)
        {
            reward.SetRewards(rewards, shouldBecomeSportsman);
        }
    }

    /// <summary>One task of the visitor's quest: the exercise, its tier, the progress, a done mark.</summary>
    public class HUDVisitorTask : MonoBehaviour
    {
        [SerializeField] protected GameObject content;
        [SerializeField] protected Image exerciseImage;
        [SerializeField] protected Text tierText;
        [SerializeField] protected Text countText;
        [SerializeField] protected GameObject doneMark;

        public bool empty
        {
            // Hides only the content child; the row object itself stays active.
            set { content.SetActive(!value); }
        }

        public Sprite exerciseSprite
        {
            set { exerciseImage.sprite = value; }
        }

        /// <summary>The exercise tier; zero shows none.</summary>
        public int tier
        {
            set
            {
                // Zero or below hides the tier label, but the text is still written.
                tierText.gameObject.SetActive(value > 0);
                tierText.text = value.ToString();
            }
        }

        public string txtCount
        {
            set { countText.text = value; }
        }

        public bool done
        {
            set { doneMark.SetActive(value); }
        }
    }
}
