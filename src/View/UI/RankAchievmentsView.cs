using System;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI
{
    /// <summary>
    /// The rank achievements in the headquarters: the rank name, how many tasks are done and one
    /// row per task.
    /// </summary>
    public class RankAchievmentsView : UIBaseView
    {
        [SerializeField] protected Text rankNameText;
        [SerializeField] protected Text completedRatioText;
        [SerializeField] protected RankAchievementsList achievementsList;

        /// <summary>The headquarters object the view belongs to.</summary>
        public Transform hq;

        public override WindowType Type => new RankAchievements();

        public RankAchievementsList list => achievementsList;

        public string completedRatio
        {
            set { completedRatioText.text = value; }
        }

        public string rankName
        {
            set { rankNameText.text = value; }
        }

        /// <summary>
        /// Rebuilds the list layout once the rows have their content: the layout group is switched
        /// off and on so it lays the rows out again.
        /// </summary>
        public void UglyHackFixLayout()
        {
            var layout = achievementsList.itemsRoot.GetComponent<LayoutGroup>();
            layout.enabled = false;
            layout.enabled = true;
        }
    }

    public class RankAchievementsList : UIViewSubList<RankAchievementViewItem>
    {
    }

    /// <summary>
    /// One achievement task: title, subtitle, icon, reward, a hint, and either its progress with a
    /// claim button or the completed mark.
    /// </summary>
    public class RankAchievementViewItem : UIBaseViewListItem
    {
        [SerializeField] protected Text titleText;
        [SerializeField] protected Text subTitleText;
        [SerializeField] protected Image iconImage;
        [SerializeField] protected Text rewardText;
        [SerializeField] protected UIHintBehaviour hintButton;
        [SerializeField] protected GameObject progressPart;
        [SerializeField] protected Text stepsText;
        [SerializeField] protected Slider progressBar;
        [SerializeField] protected Button claimButton;
        [SerializeField] protected GameObject completedMark;

        public Action<int> OnClaim_Callback;

        public UIHintBehaviour hint => hintButton;

        public string title
        {
            set { titleText.text = value; }
        }

        public string subTitle
        {
            set { subTitleText.text = value; }
        }

        public Sprite icon
        {
            set { iconImage.sprite = value; }
        }

        public int reward
        {
            set { rewardText.text = value.ToString(); }
        }

        public string steps
        {
            set { stepsText.text = value; }
        }

        public float progress
        {
            set { progressBar.value = value; }
        }

        public bool claimOn
        {
            set { claimButton.gameObject.SetActive(value); }
        }

        public bool progressOn
        {
            set { progressPart.SetActive(value); }
        }

        public bool completedOn
        {
            set { completedMark.SetActive(value); }
        }

        protected new void Awake()
        {
            base.Awake();
            claimButton.onClick.AddListener(() => OnClaim_Callback?.Invoke(idx));
        }
    }
}
