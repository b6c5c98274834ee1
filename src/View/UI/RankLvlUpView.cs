using System;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI
{
    /// <summary>
    /// The player reached a new rank: the rank and its reward; the claim button closes it and
    /// calls OnClaim.
    /// </summary>
    public class RankLvlUpView : UIBaseView
    {
        [SerializeField] protected Text rankText;
        [SerializeField] protected Text rewardText;
        [SerializeField] protected Button claimButton;

        public Action OnClaim;

        public override WindowType Type => new RankLvlUp();

        public int rank
        {
            set { rankText.text = Loc.Get("rankLvlUpRank", value); }
        }

        public int reward
        {
            set { rewardText.text = value.ToString(); }
        }

        protected override void Awake()
        {
            base.Awake();
            claimButton.onClick.AddListener(() =>
            {
                Hide();
                OnClaim?.Invoke();
            });
        }
    }
}
