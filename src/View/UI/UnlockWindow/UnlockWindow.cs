/*
 * Shows the room-unlock window and binds its view model to a GymUnlockViewData. The window
 * forwards the options' data and unlock callback to the view model, both on first open and on
 * every update. SetData copies the texts and flags, builds a price view model whose formatters
 * color each have/need total from storage and the wallet, and starts loading the room's background
 * image. The unlock button hands the room back to the caller's callback.
 */
using System;
using System.Threading.Tasks;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.PlayerProfile;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile.Facade;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Presentation.Providers;
using GalraLio.MyGym.View.UI.Quests;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityEngine.UI;
using UnityWeld.Binding;
using GalraLio.MyGym.View.Actions;

namespace GalraLio.MyGym.View.UI.UnlockWindow
{
    /// <summary>
    /// Both option paths call the same SetData, so an updated window is rebuilt exactly like a
    /// newly opened one.
    /// </summary>
    public class UnlockWindow : UpdateableWindow<UnlockWindowViewModel, UnlockWindowOptions>
    {
        public override WindowType Type => new Unlock();

        protected override UnlockWindowOptions DefaultOptions =>
            new UnlockWindowOptions { GymUnlockViewData = null };

        protected override void ParseOptions(UnlockWindowOptions options)
        {
            ViewModel.SetData(options.GymUnlockViewData, options.OnUnlockPressed);
        }

        protected override void ParseUpdatedOptions(UnlockWindowOptions options)
        {
            ViewModel.SetData(options.GymUnlockViewData, options.OnUnlockPressed);
        }
    }

    /// <summary>
    /// Passed by the caller; the default options carry null data.
    /// </summary>
    public class UnlockWindowOptions : IWindowOptions
    {
        public GymUnlockViewData GymUnlockViewData { get; set; }
        public Func<RoomType, Task<bool>> OnUnlockPressed { get; set; }
    }

    /// <summary>
    /// Each bound setter raises a change only when the value actually differs, so repeated SetData
    /// calls with the same values trigger no rebinding.
    /// </summary>
    [Binding]
    public class UnlockWindowViewModel : WindowViewModel
    {
        [Inject]
        public ILogicPlayerProfile LogicPlayerProfile { get; set; }

        [Inject]
        public IWallet Wallet { get; set; }

        [Inject]
        public IStorage Storage { get; set; }

        [Inject]
        public IDateTime DateTime { get; set; }

        [Inject]
        public IUnlockImageProvider UnlockImageProvider { get; set; }

        [SerializeField]
        private ColorTriad colors;

        [Binding]
        public ItemPriceViewModel PriceOfUnlock
        {
            get => priceOfUnlock;
            set
            {
                if (Equals(priceOfUnlock, value)) return;
                priceOfUnlock = value;
                OnPropertyChanged(nameof(PriceOfUnlock));
            }
        }

        /// <summary>
        /// Null data counts as not waiting, because the null-conditional comparison is false.
        /// </summary>
        [Binding]
        public bool IsInWaitingMode => Data?.ShowType == GymUnlockViewData.GymUnlockViewDataType.Timer;

        /// <summary>
        /// Recomputed on every read. A change is raised only when Data changes, not as time passes.
        /// </summary>
        [Binding]
        public string TimeLeft => PrintHelper.GetTimeString(TimeSpanLeft);

        [Binding]
        public string Title
        {
            get => title;
            set
            {
                if (string.Equals(title, value)) return;
                title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        [Binding]
        public string MessageText
        {
            get => messageText;
            set
            {
                if (string.Equals(messageText, value)) return;
                messageText = value;
                OnPropertyChanged(nameof(MessageText));
            }
        }

        [Binding]
        public string PriceText
        {
            get => priceText;
            set
            {
                if (string.Equals(priceText, value)) return;
                priceText = value;
                OnPropertyChanged(nameof(PriceText));
            }
        }

        [Binding]
        public bool PriceTextActive
        {
            get => priceTextActive;
            set
            {
                if (priceTextActive == value) return;
                priceTextActive = value;
                OnPropertyChanged(nameof(PriceTextActive));
            }
        }

        [Binding]
        public bool ButtonBucksIconActive
        {
            get => buttonBucksIconActive;
            set
            {
                if (buttonBucksIconActive == value) return;
                buttonBucksIconActive = value;
                OnPropertyChanged(nameof(ButtonBucksIconActive));
            }
        }

        [Binding]
        public bool UnlockTextActive
        {
            get => unlockTextActive;
            set
            {
                if (unlockTextActive == value) return;
                unlockTextActive = value;
                OnPropertyChanged(nameof(UnlockTextActive));
            }
        }

        [Binding]
        public Sprite BackSprite => BackSpriteLoader?.Sprite;

        private Func<RoomType, Task<bool>> optionsOnUnlockPressed;

        private ItemPriceViewModel priceOfUnlock = ItemPriceViewModel.Default;
        private string title;
        private string messageText;
        private string priceText;
        private bool priceTextActive;
        private bool buttonBucksIconActive;
        private bool unlockTextActive;

        /// <summary>
        /// Measured against the current UTC time, so it turns negative once EndTime has passed. It
        /// is zero outside timer mode.
        /// </summary>
        private TimeSpan TimeSpanLeft => IsInWaitingMode
            ? Data.Skippable.EndTime - System.DateTime.UtcNow
            : TimeSpan.Zero;

        private LazyImageContainer backSpriteLoader;

        private LazyImageContainer BackSpriteLoader
        {
            get => backSpriteLoader;
            set
            {
                // Also notifies BackSprite, since that property is derived from the loader and
                // would otherwise show a stale image.
                if (Equals(backSpriteLoader, value)) return;
                backSpriteLoader = value;
                OnPropertyChanged(nameof(BackSprite));
                OnPropertyChanged(nameof(BackSpriteLoader));
            }
        }

        private GymUnlockViewData data;

        private GymUnlockViewData Data
        {
            get => data;
            set
            {
                // Raises the derived waiting and time properties too, because they read Data.
                if (Equals(data, value)) return;
                data = value;
                OnPropertyChanged(nameof(IsInWaitingMode));
                OnPropertyChanged(nameof(TimeSpanLeft));
                OnPropertyChanged(nameof(TimeLeft));
                OnPropertyChanged(nameof(this.Data));
            }
        }

        /// <summary>
        /// The callback is stored before Data is set, and Data must be set before IsInWaitingMode
        /// is checked. Data must be non-null here.
        /// </summary>
        public void SetData(GymUnlockViewData data, Func<RoomType, Task<bool>> optionsOnUnlockPressed)
        {
            this.optionsOnUnlockPressed = optionsOnUnlockPressed;
            Data = data;

            if (IsInWaitingMode)
            {
                // Timer mode has no cost to show, so a default price with no formatters is used.
                PriceOfUnlock = new ItemPriceViewModel(ItemPrice.Default, null, null);
            }
            else
            {
                // The formatters read live storage and wallet amounts when each price entry is
                // formatted.
                var itemPrice = data.UnlockCost.ToItemPrice();
                var resourcesFormatter = new ResourcesTotalFormatter { LogicStorage = Storage, Colors = colors };
                var currencyFormatter = new CurrencyTotalFormatter { Wallet = Wallet, Colors = colors };
                PriceOfUnlock = new ItemPriceViewModel(itemPrice, resourcesFormatter, currencyFormatter);
            }

            Title = Data.Title;
            MessageText = data.MessageText;
            PriceText = data.PriceText;
            PriceTextActive = data.PriceTextActive;
            ButtonBucksIconActive = data.ButtonBucksIconActive;
            // Without a provider the loader becomes null and no background loads.
            BackSpriteLoader = UnlockImageProvider?.GetImageFor(data.RoomName);
            BackSpriteLoader?.LoadHighRes(this);
        }

        [Binding]
        public void OnUnlockClick()
        {
            // The callback's task is not awaited, and its boolean result is ignored here.
            optionsOnUnlockPressed.Invoke(Data.RoomName);
        }
    }

    public class TotalFormatterBase
    {
        public ColorTriad Colors { get; set; }

        /// <summary>
        /// Returns Unity rich-text color markup for an amount held against an amount needed.
        /// </summary>
        protected string GetFormattedString(int iHave, int iNeed)
        {
            var lacksResources = iHave < iNeed;
            // Estimates the combined digit count. For 120 held and 1500 needed: 2 + 3 + 2 = 7,
            // which exceeds 6, so a line break goes after the slash. For 12 and 30 the count is 4,
            // and the text stays on one line.
            var howManyDigits = Mathf.Floor(Mathf.Log10(iHave + 1)) + Mathf.Floor(Mathf.Log10(iNeed + 1)) + 2;
            var addNewLineIfWontFit = string.Empty;
            if (howManyDigits > 6) addNewLineIfWontFit = "\r\n";

            // When short, only the held amount uses the not-enough color, and the slash and need
            // are neutral. Otherwise the whole text uses the enough color.
            if (lacksResources)
                return $"<color={Colors.NotEnoughColor.ToRGBHex()}>{iHave}</color>" +
                       $"<color={Colors.NeutralColor.ToRGBHex()}>/{addNewLineIfWontFit}{iNeed}</color>";
            return
                $"<color={Colors.EnoughColor.ToRGBHex()}>{iHave}/{addNewLineIfWontFit}{iNeed}</color>";
        }
    }

    public class ResourcesTotalFormatter : TotalFormatterBase, IAmountFormatter<IResource>
    {
        public IStorage LogicStorage { get; set; }


        /// <summary>
        /// Compares the storage count for the resource's type with the required amount.
        /// </summary>
        public string Format(IResource thingToFormat)
        {
            var iHave = LogicStorage.GetResourcesCount(thingToFormat.Type);
            var iNeed = thingToFormat.Amount;
            return GetFormattedString(iHave, iNeed);
        }
    }

    public class CurrencyTotalFormatter : TotalFormatterBase, IAmountFormatter<ICurrency>
    {
        public IWallet Wallet { get; set; }

        /// <summary>
        /// Compares the wallet balance for the currency type with the required amount.
        /// </summary>
        public string Format(ICurrency thingToFormat)
        {
            var iHave = Wallet.GetAmountOf(thingToFormat.Type);
            var iNeed = thingToFormat.Amount;
            return GetFormattedString(iHave, iNeed);
        }
    }
}
