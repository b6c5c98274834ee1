using System;
using System.Collections.Generic;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Sport;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI
{
    /// <summary>
    /// Offers to pay what the player lacks with bucks: it lists the shortage and shows the bucks
    /// price the caller worked out. The confirm button closes it and calls OnConfirm; the shop
    /// button calls OnOpenShop; cancelling calls OnCancel. Each On... method clears the callbacks
    /// and opens it; the caller sets them afterwards.
    /// </summary>
    public class ConfirmWithBucks : UIBaseView
    {
        [SerializeField] protected Text headerText;
        [SerializeField] protected Text shortageText;
        [SerializeField] protected Text bucksText;
        [SerializeField] protected Button confirmButton;
        [SerializeField] protected Button shopButton;
        [SerializeField] protected Button cancelButton;

        public Action OnConfirm;
        public Action OnOpenShop;
        public Action OnCancel;

        public override WindowType Type => new WindowTypes.ConfirmWithBucks();

        protected override void Awake()
        {
            base.Awake();
            confirmButton.onClick.AddListener(() => Close(OnConfirm));
            shopButton.onClick.AddListener(() => Close(OnOpenShop));
            cancelButton.onClick.AddListener(() => Close(OnCancel));
        }

        /// <summary>
        /// The currencies and resources of shortage, to be bought for extraBucks. showShopButton
        /// offers the shop instead; storables names them as fruits or juices rather than resources.
        /// </summary>
        public void OnNeedResources(ItemPrice shortage, int extraBucks, bool showShopButton = true, bool storables = false)
        {
            var lines = new List<string>();
            foreach (var currency in shortage.Currencies)
                lines.Add($"{currency.Amount} {Loc.Get("currency" + currency.Type)}");
            foreach (var resource in shortage.Resources)
                lines.Add($"{resource.Amount} {resource.Type.Name()}");

            Open(Loc.Get(storables ? "confirmWithBucksStorablesHeader" : "confirmWithBucksHeader"), lines, extraBucks, showShopButton);
        }

        /// <summary>The sportsmen the player lacks, to be bought for bucks; the shop is the sport agency.</summary>
        public void OnNeedSportsmen(SportsmanCostUnit[] list, int bucks)
        {
            var lines = new List<string>();
            foreach (var unit in list)
                lines.Add($"{unit.count} {Loc.Get(DataTables.instance.sportsmen[unit.sportsmanType].locNameId)}");

            Open(Loc.Get("confirmWithBucksSportsmenHeader"), lines, bucks, true);
        }

        public override void OnBackgroundClick()
        {
            OnClosedByUserClick_Callback?.Invoke();
            Close(OnCancel);
        }

        private void Open(string header, List<string> lines, int bucks, bool showShopButton)
        {
            OnConfirm = null;
            OnOpenShop = null;
            OnCancel = null;

            headerText.text = header;
            shortageText.text = string.Join("\n", lines);
            bucksText.text = bucks.ToString();
            shopButton.gameObject.SetActive(showShopButton);
            Show();
        }

        private void Close(Action then)
        {
            Hide();
            then?.Invoke();
        }
    }
}
