/*
 * Level-up window listing LevelUpUnlockItem entries, with the reached level as localized text, a
 * coin reward and a continue button.
 */
using JetBrains.Annotations;
using GalraLio.MyGym.View.UI.WindowTypes;
using GalraLio.Utils;
using GalraLio.View.UI.Utils;
using UnityEngine;
using UnityEngine.UI;
using GalraLio.MyGym.View.UI.Base;

namespace GalraLio.MyGym.View.UI
{
    public class LevelUpView : UIBaseViewList<LevelUpUnlockItem>
    {
        public Button btnContinue { get; private set; }

        private Text txtInfo;
        private Text txtRewardCoins;

        [SerializeField] [EditorAssigned] private ScrollListLocker locker;

        public int level
        {
            set { txtInfo.text = MyGym.Data.Loc.Get("levelUpYouReachedlevel", value.ToString()); }
        }

        public int rewardCoins
        {
            set { txtRewardCoins.text = value.ToString(); }
        }


        /// <summary>
        /// Finds children by fixed names, so TxtInfo, RewardCoins/Reward and BtnClose must exist
        /// before the level and rewardCoins setters are used.
        /// </summary>
        protected void Awake()
        {
            base.Awake();
            itemsRoot = DefaultItemsRoot();
            txtInfo = transform.Find("TxtInfo").GetComponent<Text>();
            txtRewardCoins = transform.Find("RewardCoins").Find("Reward").GetComponent<Text>();
            btnContinue = transform.Find("BtnClose").GetComponent<Button>();
        }

        public override WindowType Type
        {
            get { return new LevelUp(); }
        }

        protected override void OnShow()
        {
            // The locker stays locked while the list is shown, its scroll movement stopped and the
            // content moved back to its local origin; it is then released, so each showing starts
            // from the same position.
            locker.Locked = true;
            base.OnShow();
            var scrollRect = GetComponentInChildren<ScrollRect>();
            scrollRect.StopMovement();
            itemsRoot.rectTransform().localPosition = Vector2.zero;
            locker.Locked = false;
        }
    }
}
