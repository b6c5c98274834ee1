using System;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.Rooms;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI
{
    /// <summary>
    /// The shared confirm dialog. Each On... method fills it for one case, clears the callbacks
    /// and opens it; the caller then sets OnConfirm and OnCancel. The confirm button closes it and
    /// calls OnConfirm; the cancel button, the close button and the background close it and call
    /// OnCancel.
    /// </summary>
    public class ConfirmWnd : UIBaseView
    {
        [SerializeField] protected Text headerText;
        [SerializeField] protected Text messageText;
        [SerializeField] protected Text descriptionText;
        [SerializeField] protected GameObject pricePart;
        [SerializeField] protected Text priceText;
        [SerializeField] protected Image priceIcon;
        [SerializeField] protected Image image;
        [SerializeField] protected Transform namedIcons;
        [SerializeField] protected Button confirmButton;
        [SerializeField] protected Text confirmText;
        [SerializeField] protected Button cancelButton;
        [SerializeField] protected Text cancelText;

        public Action OnConfirm;
        public Action OnCancel;

        public override WindowType Type => new PopUp();

        protected override void Awake()
        {
            base.Awake();
            confirmButton.onClick.AddListener(Confirm);
            cancelButton.onClick.AddListener(Cancel);
        }

        /// <summary>
        /// A message with the named icon (a child of namedIcons), a description, a number in the
        /// price slot (none when negative) and a picture. immediate opens it at full size at once.
        /// </summary>
        public void OnCustom(string header, string message, string iconName = null, bool immediate = false,
            string description = null, int priceColor = -1, Sprite sprite = null)
        {
            Fill(header, message, description, sprite, iconName);
            if (priceColor >= 0)
                SetPrice(priceColor, null);

            Show();
            if (immediate)
            {
                LeanTween.cancel(gameObject);
                transform.localScale = Vector3.one;
            }
        }

        /// <summary>Asks to confirm paying price for what the message says.</summary>
        public void OnCustom(ItemPrice price, string header, string message)
        {
            Fill(header, message, null, null, null);
            SetPrice(price);
            Show();
        }

        public void OnAdReward(int amount)
        {
            Fill(Loc.Get("adRewardHeader"), Loc.Get("adRewardMessage"), null, null, null);
            SetPrice(amount, null);
            cancelButton.gameObject.SetActive(false);
            Show();
        }

        /// <summary>Not enough bucks; confirming leads to the bank.</summary>
        public void OnBucksNeeded()
        {
            Fill(Loc.Get("notEnoughBucksHeader"), Loc.Get("notEnoughBucksMessage"), null, null, null);
            confirmText.text = Loc.Get("idToBank");
            Show();
        }

        /// <summary>Not enough money for the price; confirming leads to the bank.</summary>
        public void OnNeedMoney(ItemPrice price)
        {
            bool coins = price.IsCoinsOnly();
            Fill(Loc.Get(coins ? "notEnoughCoinsHeader" : "notEnoughBucksHeader"),
                Loc.Get(coins ? "notEnoughCoinsMessage" : "notEnoughBucksMessage"), null, null, null);
            SetPrice(price);
            confirmText.text = Loc.Get("idToBank");
            Show();
        }

        public void OnBuyConfirm(Cost cost, string header, string message, Sprite sprite)
        {
            Fill(header, message, null, sprite, null);
            SetPrice(cost.value, cost.Icon);
            confirmText.text = Loc.Get("idBuy");
            Show();
        }

        public void OnSellConfirm(ICurrency amount, string header, string message)
        {
            Fill(header, message, null, null, null);
            SetPrice(amount.Amount, Icons.Currencies.IconByType(amount.Type));
            confirmText.text = Loc.Get("idSell");
            Show();
        }

        /// <summary>The storage is too small; confirming leads to its upgrade.</summary>
        public void OnStorageNotEnough()
        {
            Fill(Loc.Get("storageNotEnoughHeader"), Loc.Get("storageNotEnoughMessage"), null, null, null);
            confirmText.text = Loc.Get("idUpgrade");
            Show();
        }

        /// <summary>
        /// The sport club is full; confirming leads to expanding it. cancelTextId names the other
        /// choice (for example kicking a sportsman).
        /// </summary>
        public void OnCannotAddSportsmen(string cancelTextId = null)
        {
            Fill(Loc.Get("cannotAddSportsmenHeader"), Loc.Get("cannotAddSportsmenMessage"), null, null, null);
            confirmText.text = Loc.Get("idExpand");
            if (cancelTextId != null)
                cancelText.text = Loc.Get(cancelTextId);
            Show();
        }

        public void OnCannotExpandConfirm(CannotExpandReason reason, int level)
        {
            string message;
            switch (reason)
            {
                case CannotExpandReason.InsufficientLevel:
                    message = Loc.Get("cannotExpandLevelMessage", level);
                    break;
                case CannotExpandReason.AtMaxExpandLevel:
                    message = Loc.Get("cannotExpandMaxMessage");
                    break;
                case CannotExpandReason.BlockedByWallEquipment:
                    message = Loc.Get("cannotExpandWallEquipmentMessage");
                    break;
                default:
                    message = Loc.Get("cannotExpandBlockLevelMessage", level);
                    break;
            }

            Fill(Loc.Get("cannotExpandHeader"), message, null, null, null);
            Show();
        }

        public override void OnBackgroundClick()
        {
            OnClosedByUserClick_Callback?.Invoke();
            Cancel();
        }

        private void Confirm()
        {
            var confirm = OnConfirm;
            Hide();
            confirm?.Invoke();
        }

        private void Cancel()
        {
            var cancel = OnCancel;
            Hide();
            cancel?.Invoke();
        }

        private void Fill(string header, string message, string description, Sprite sprite, string iconName)
        {
            OnConfirm = null;
            OnCancel = null;

            headerText.text = header;
            messageText.text = message;
            descriptionText.gameObject.SetActive(!string.IsNullOrEmpty(description));
            descriptionText.text = description ?? string.Empty;

            image.gameObject.SetActive(sprite != null);
            image.sprite = sprite;

            foreach (Transform icon in namedIcons)
                icon.gameObject.SetActive(icon.name == iconName);

            pricePart.SetActive(false);
            confirmText.text = Loc.Get("idOk");
            cancelText.text = Loc.Get("idCancel");
            cancelButton.gameObject.SetActive(true);
        }

        /// <summary>Shows the first currency of the price.</summary>
        private void SetPrice(ItemPrice price)
        {
            if (price.Currencies.Count > 0)
                SetPrice(price.Currencies[0].Amount, Icons.Currencies.IconByType(price.Currencies[0].Type));
        }

        private void SetPrice(int amount, Sprite icon)
        {
            pricePart.SetActive(true);
            priceText.text = amount.ToString();
            priceIcon.gameObject.SetActive(icon != null);
            priceIcon.sprite = icon;
        }
    }
}
