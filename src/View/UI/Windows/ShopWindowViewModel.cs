/*
 * Holds the bindable state of the shop window: the player's currencies, the category overview with
 * its update and lock flags, and the item list of the open category. ShowCategories rebuilds the
 * four category models, marks which ones have new items or are locked, and stores them in
 * Categories. ShowCategory fills CurrentItems from one category, injects each item, and marks that
 * category's new items as seen. While the view model is enabled, it refreshes currencies after
 * each purchase and polls the open items every half second. Categories stays null until
 * ShowCategories first runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.PlayerProfile.Facade;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Rooms.Types;
using GalraLio.MyGym.Logic.Shop.Items;
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.Windows
{
    [Binding]
    public class ShopWindowViewModel : General.WindowViewModel
    {
        [Inject]
        public Core.Analytics.IAnalytics Analytics { get; set; }

        [Inject]
        public Logic.Player.Wallet.IWallet Wallet { get; set; }

        [Inject]
        public Logic.Shop.Facade.ShoppingProvider Shop { get; set; }

        [Inject]
        public IEquipmentManager EquipmentManager { get; set; }

        [Inject]
        public IRoomManager RoomManager { get; set; }

        [Inject]
        public ILogicPlayerProfile PlayerProfile
        {
            get {
                return playerProfile;
            }
            // This setter raises PropertyChanged even when the same instance is assigned, and
            // Start depends on that to pass on changes inside the profile.
            set {
                playerProfile = value;
                OnPropertyChanged("PlayerProfile");
            }
        }

        [Inject]
        public strange.extensions.injector.api.IInjectionBinder Binder { get; set; }

        [Inject]
        public WindowWithOptionsRequest WindowWithOptionsRequest { get; set; }

        [Inject]
        public ItemBought ItemBought { get; set; }

        /// <summary>
        /// This is the lowest level requirement among decor items. Enumerable.Min throws when the
        /// default shop has no decor items.
        /// </summary>
        [Binding]
        public int DecorUnblockLevel { get { return Shop.DefaultShop.GetItems<DecorShopItem>().Min(item => item.Estate.levelRequirement); } }

        [Binding]
        public int Coins
        {
            get
            {
                return coins;
            }
            set
            {
                // Equal values return early, so bound views only get a notification on a real
                // change. The other value setters below follow the same pattern.
                if (coins == value) {
                    return;
                }
                coins = value;
                OnPropertyChanged("Coins");
            }
        }

        [Binding]
        public int Bucks
        {
            get
            {
                return bucks;
            }
            set
            {
                if (bucks == value) {
                    return;
                }
                bucks = value;
                OnPropertyChanged("Bucks");
            }
        }

        [Binding]
        public string WindowTitle { get { return CurrentCategory?.WindowTitle ?? Loc.Get("shopHeader"); } }

        [Binding]
        public bool CategoriesShown
        {
            get
            {
                return categoriesShown;
            }
            set
            {
                if (categoriesShown == value) {
                    return;
                }
                categoriesShown = value;
                // SpinnerVisible is computed from this flag, so it is notified as well.
                OnPropertyChanged("SpinnerVisible");
                OnPropertyChanged("CategoriesShown");
            }
        }

        [Binding]
        public UnityWeld.Binding.ObservableList<ShopItemViewModel> CurrentItems { get { return currentItems; } }

        /// <summary>
        /// This and the three accessors below look up Categories, so they need ShowCategories to
        /// have run first, because until then the dictionary is null.
        /// </summary>
        [Binding]
        public ShopCategoryViewModel EquipmentCategory { get { return Categories[ShopItemType.Equipment]; } }

        [Binding]
        public ShopCategoryViewModel DecorCategory { get { return Categories[ShopItemType.Decor]; } }

        [Binding]
        public ShopCategoryViewModel SportEquipmentCategory { get { return Categories[ShopItemType.SportEquipment]; } }

        [Binding]
        public ShopCategoryViewModel SportResourcesCategory { get { return Categories[ShopItemType.SportResources]; } }

        [Binding]
        public void ShowEquipment()
        {
            ShowCategory(EquipmentCategory);
        }

        [Binding]
        public void ShowDecor()
        {
            ShowCategory(DecorCategory);
        }

        [Binding]
        public void SwitchToCustomize()
        {
            // IsCustomizeAvailable is only computed in ShowCategories. When it is true, this opens
            // the customize window on floor painting.
            if (IsCustomizeAvailable) {
                WindowWithOptionsRequest.Dispatch(new WindowTypes.GymCustomize(), new Customize.GymCustomizeWindowOptions() { Type = Customize.GymCustomizationType.FloorPainting });
            }
        }

        [Binding]
        public void ShowSportResources()
        {
            ShowCategory(SportResourcesCategory);
        }

        [Binding]
        public void ShowSportEquipment()
        {
            ShowCategory(SportEquipmentCategory);
        }

        [Binding]
        public bool HasInteriorUpdates
        {
            get
            {
                return hasInteriorUpdates;
            }
            set
            {
                if (hasInteriorUpdates == value) {
                    return;
                }
                hasInteriorUpdates = value;
                OnPropertyChanged("HasInteriorUpdates");
            }
        }

        [Binding]
        public int CustomizeStartLevel
        {
            get
            {
                return customizeStartLevel;
            }
            set
            {
                if (customizeStartLevel == value) {
                    return;
                }
                customizeStartLevel = value;
                OnPropertyChanged("CustomizeStartLevel");
            }
        }

        [Binding]
        public bool IsCustomizeAvailable
        {
            get
            {
                return isCustomizeAvailable;
            }
            set
            {
                if (isCustomizeAvailable == value) {
                    return;
                }
                isCustomizeAvailable = value;
                OnPropertyChanged("IsCustomizeAvailable");
            }
        }

        [Binding]
        public bool ScrollLocked
        {
            get
            {
                return scrollLocked;
            }
            set
            {
                if (scrollLocked == value) {
                    return;
                }
                scrollLocked = value;
                OnPropertyChanged("ScrollLocked");
            }
        }

        [Binding]
        public float ScrollPosition
        {
            get
            {
                return scrollPosition;
            }
            set
            {
                if (scrollPosition == value) {
                    return;
                }
                scrollPosition = value;
                OnPropertyChanged("ScrollPosition");
            }
        }

        [Binding]
        public bool BackButtonEnabled { get { return CurrentCategory != null; } }

        [Binding]
        public bool SpinnerVisible { get { return CategoriesShown == false && CurrentCategory == null; } }

        private Dictionary<ShopItemType, ShopCategoryViewModel> Categories
        {
            get
            {
                return categories;
            }
            set
            {
                if (object.Equals(categories, value)) {
                    return;
                }
                categories = value;
                // All four category accessors read this dictionary, so each of them is notified
                // when it is replaced.
                OnPropertyChanged("EquipmentCategory");
                OnPropertyChanged("DecorCategory");
                OnPropertyChanged("SportEquipmentCategory");
                OnPropertyChanged("SportResourcesCategory");
                OnPropertyChanged("Categories");
            }
        }

        private ShopCategoryViewModel CurrentCategory { get { return currentCategory; } set {
                if (object.Equals(currentCategory, value))
                    return;
                currentCategory = value;
                // The title, the back button and the spinner all depend on the current category,
                // so each one is notified.
                OnPropertyChanged("WindowTitle");
                OnPropertyChanged("BackButtonEnabled");
                OnPropertyChanged("SpinnerVisible");
                OnPropertyChanged("CurrentCategory");
            }
        }

        [Binding]
        public void ShowCategories()
        {
            // This is the lowest price level among wall items. For example, walls at levels 3, 5
            // and 8 give 3, and a player at level 4 can then customize.
            CustomizeStartLevel = Shop.DefaultShop.GetItems<WallShopItem>().Min(item => item.Price.Level);
            IsCustomizeAvailable = PlayerProfile.level >= CustomizeStartLevel;
            RefreshCurrencies();
            CurrentCategory = null;

            var dict = new Dictionary<ShopItemType, ShopCategoryViewModel>();
            var information = Shop.GetNew();
            // CategorieModels creates new instances on every enumeration, so each call builds
            // fresh category models and discards the old ones.
            foreach (var category in CategorieModels)
            {
                var cat = category.Type;
                // A category is flagged when any new-item entry has its type.
                category.HasUpdates = information.Any(info => info.category == cat);
                UpdateLock(category);

                dict.Add(cat, category);
            }
            // Floor and walls are not among the four categories, so their new items set a separate
            // flag.
            HasInteriorUpdates = information.Any(type => type.category == ShopItemType.Floor || type.category == ShopItemType.Walls);
            Categories = dict;
            // This is set last, so bindings see the full dictionary and the SpinnerVisible
            // notification shows the spinner as hidden.
            CategoriesShown = true;
        }

        private void UpdateLock(ShopCategoryViewModel category)
        {
            // Decor is locked while the player's level is below the lowest decor requirement. Both
            // sport categories stay locked until the sport club room has an ExpandLevel above 0.
            // The lock flag of any other type is left unchanged.
            switch (category.Type)
            {
                case ShopItemType.Decor:
                    category.IsLocked = DecorUnblockLevel > PlayerProfile.level;
                    break;
                case ShopItemType.SportEquipment:
                case ShopItemType.SportResources:
                    category.IsLocked = RoomManager.Get<SportClubRoom>().ExpandLevel <= 0;
                    break;
            }
        }

        [Binding]
        public void OnCoinsClicked()
        {
            Analytics.DetailedGameEvent("Bank Open", "From", "Shop");
            WindowWithOptionsRequest.Dispatch(new WindowTypes.Bank(), new BankWindowOptions() { Currency = Logic.Currencies.CurrencyType.Coins });
        }

        [Binding]
        public void OnBucksClicked()
        {
            Analytics.DetailedGameEvent("Bank Open", "From", "Shop");
            WindowWithOptionsRequest.Dispatch(new WindowTypes.Bank(), new BankWindowOptions() { Currency = Logic.Currencies.CurrencyType.FitBucks });
        }

        [Binding]
        public void OnBackClicked()
        {
            ShowCategories();
        }

        public void ShowCategory(ShopItemType categoryType)
        {
            // Before ShowCategories has run there is no dictionary, so a fresh model of that type
            // is used. First throws if the type is not one of the four. Once the dictionary
            // exists, a lookup for a type that is not among the four throws as well.
            if (Categories == null) {
                var category = CategorieModels.First(model => model.Type == categoryType);
                ShowCategory(category);
                return;
            }
            ShowCategory(Categories[categoryType]);
        }

        private void RefreshCurrencies()
        {
            Coins = Wallet.GetAmountOf(Logic.Currencies.CurrencyType.Coins);
            Bucks = Wallet.GetAmountOf(Logic.Currencies.CurrencyType.FitBucks);
        }

        private void ShowCategory(ShopCategoryViewModel category)
        {
            RefreshCurrencies();
            UpdateLock(category);
            // A locked category still has its currencies and lock flag refreshed, but the item
            // list and the current view stay as they were.
            if (category.IsLocked) return;
            CurrentItems.Clear();
            CategoriesShown = false;
            var items = category.GetItems(Shop.DefaultShop, Shop);
            foreach (var item in items)
            {
                // Each item gets its dependencies injected before it enters the bound list.
                Binder.injector.Inject(item, false);
                CurrentItems.Add(item);
            }
            CurrentCategory = category;
            // The category's HasUpdates flag is only recomputed on the next ShowCategories call.
            Shop.MarkNewItemsAsSeen(category.Type);
            ScrollPosition = 0;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // This undoes everything OnEnable started: the purchase listener and the polling
            // coroutine.
            ItemBought.RemoveListener(OnItemBought);
            if (updateCurrentItemsRoutine != null) {
                StopCoroutine(updateCurrentItemsRoutine);
                updateCurrentItemsRoutine = null;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            ItemBought.AddListener(OnItemBought);
            updateCurrentItemsRoutine = StartCoroutine(UpdateCurrentItems());
        }

        private void OnItemBought(ShopItem shopItem)
        {
            RefreshCurrencies();
        }

        [JetBrains.Annotations.UsedImplicitly]
        protected override void Start()
        {
            base.Start();
            // Reassigning the profile to itself makes its setter raise
            // PropertyChanged("PlayerProfile"), so a change inside the profile reaches the
            // bindings.
            PlayerProfile.PropertyChanged += (s, a) => {
                PlayerProfile = PlayerProfile;
            };
        }

        IEnumerator UpdateCurrentItems()
        {
            // This runs until OnDisable stops it and calls CheckForUpdate on every open item every
            // half second. With an empty list it only waits.
            while (true)
            {
                foreach (var item in CurrentItems)
                {
                    item.CheckForUpdate();
                }
                yield return new WaitForSeconds(0.5f);
            }
        }

        /// <summary>
        /// This yields a new instance of each of the four categories on every enumeration, always
        /// in this order.
        /// </summary>
        private IEnumerable<ShopCategoryViewModel> CategorieModels
        {
            get
            {
                yield return new EquipmentCategory();
                yield return new DecorCategory();
                yield return new SportEquipmentCategory();
                yield return new SportResourcesCategory();
            }
        }

        private ILogicPlayerProfile playerProfile;
        private int coins;
        private int bucks;
        private bool categoriesShown;
        private ObservableList<ShopItemViewModel> currentItems = new ObservableList<ShopItemViewModel>();
        private bool hasInteriorUpdates;
        private int customizeStartLevel;
        private bool isCustomizeAvailable;
        private bool scrollLocked;
        private float scrollPosition;
        
        /// <summary>
        /// This stays null until the first ShowCategories call. ShowCategory(ShopItemType) checks
        /// for that case.
        /// </summary>
        private Dictionary<ShopItemType, ShopCategoryViewModel> categories;
        private ShopCategoryViewModel currentCategory;
        private Coroutine updateCurrentItemsRoutine;
    }
}
