/*
 * Builds and runs the UI root. In Awake it fills every public view property by searching its own
 * children through reflection. In Start it creates a WindowManager, registers those views as
 * windows and connects the manager to the signal bus. Window request, options and hide signals
 * flow into the manager, while its open and close events go back out as WindowOpened and
 * WindowClosed. A static instance is set in Awake and cleared in OnDestroy, so the static helpers
 * only work while the root is alive, and NeedMoneyMsg sets up the confirm popup to lead into the
 * bank window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using strange.extensions.injector.api;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.Actions;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.DailyBonus;
using GalraLio.MyGym.View.UI.Juice;
using GalraLio.MyGym.View.UI.OverheadUI;
using GalraLio.MyGym.View.UI.Quests;
using GalraLio.MyGym.View.UI.Trainers;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.MyGym.View.UI.WindowTypes;

using UnityEngine;

namespace GalraLio.MyGym.View.UI
{
    using System.Collections;
    using JetBrains.Annotations;
    using GalraLio.Shared;
    using UnityEngine.UI;
    using UI.Windows.Offers;

    public class GUIRoot : strange.extensions.mediation.impl.View
    {
        [EditorAssigned]
        [SerializeField]
        protected Transform          windowsParent;
        [SerializeField, EditorAssigned]
        protected Transform          popupsParent;
        [Inject]
        public    WindowRequestSignal WindowRequestSignal    { get; set; }
        [Inject]
        public    WindowClosed        WindowClosed           { get; set; }
        [Inject]
        public    WindowOpened        WindowOpened           { get; set; }
        [Inject]
        public    WindowWithOptionsRequest WindowWithOptionsRequest { get; set; }
        [Inject]
        public    WindowHideRequest        WindowHideRequest        { get; set; }
        [Inject]
        public    IAnalytics          Analytics              { get; set; }
        [Inject]
        public    Game                Game                   { get; set; }
        [Inject]
        public    IPlayerProfileManager PlayerProfile        { get; set; }
        [Inject]
        public    IInjectionBinder    Binder                 { get; set; }

        public DbgView dbgView { get; private set; }

        public WindowManager windows { get; private set; }

        public HUD.HUD hud { get; private set; }

        public ConfirmWnd confirmWnd { get; private set; }

        public ConfirmWithBucks confirmWithBucks { get; private set; }

        public DailyBonusView dailyBonus { get; private set; }

        public VisitorQuestsView visitorQuests { get; private set; }

        public LevelUpView levelUp { get; private set; }

        public TutorialMsgView tutorialMsg { get; private set; }

        public BuyWithResourcesView buyWithResources { get; private set; }

        public SportsmenView sportsmen { get; private set; }

        public SportLaneQuestView sportLaneQuest { get; private set; }

        public SportsmenAgencyView sportsmenAgency { get; private set; }

        public SportsmanTrainingView sportsmanTrainingView { get; private set; }

        public RankAchievmentsView rankAchievements { get; private set; }

        public RankLvlUpView rankLvlUp { get; private set; }

        public UpgradeEquipmentView upgradeEquipment { get; private set; }

        public SportClubLockedWindow SportClubLockedWindow  { get; private set; }

        public JuiceBarLockedWindow JuiceBarLockedWindow { get; private set; }

        public SportAgencyLockedWindow SportAgencyLockedWindow { get; private set; }

        public MakeJuiceView makeJuice { get; private set; }

        public TrainersView trainers { get; private set; }

        public TrainerInfoView trainerInfo { get; private set; }

        public WheelOfFortuneView wheelOfFortune { get; private set; }

        public ShopWindow xshop { get; private set; }

        public SpecialOffersWindow offers { get; private set; }

        public TooltipView tooltip { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            // Set first so static callers such as HideWindows can reach this root, though
            // HideWindows also needs Start to have built windows.
            instance                =   this;
            SetUpProperties();

            // Camera.main may be missing at this point, and the saved mask then keeps its default
            // value.
            if(Camera.main != null)
                defaultMainCameraLayerMask = Camera.main.cullingMask;

            // Activating the tooltip here lets its components run their own Awake before Start
            // deactivates it again.
            tooltip.gameObject.SetActive(true);
        }

        protected override void Start()
        {
            base.Start();

            if(dbgView != null)
                dbgView.gameObject.SetActive(true);

            // Needs OverheadUIManager.instance to exist already; ToggleOverheadUI later turns this
            // Canvas on and off.
            overheadUICanvas = OverheadUIManager.instance.gameObject.GetComponent<Canvas>();

            // Uses hud and other properties that SetUpProperties filled in Awake, so this must run
            // after Awake.
            windows = new WindowManager(overheadUICanvas,hud,this, windowsParent, popupsParent);
            Binder.injector.Inject(windows);

            // uiBaseViewProps is a deferred LINQ query, so enumerating it here reruns the property
            // filter. Views whose property stayed null are dropped by OfType.
            var windowRoots = uiBaseViewProps.Select(info => info.GetValue(this)).OfType<IWindowTypeProvider>().ToList();
            foreach (var iUiBase in windowRoots)
            {
                // Views typed as OtherWindowType are not registered with the manager, and only
                // MonoBehaviour instances can be added.
                if (iUiBase.Type.IsNot<OtherWindowType>() && iUiBase is MonoBehaviour)
                    windows.AddWindow(iUiBase.Type, (MonoBehaviour)iUiBase);
            }

            hud.OnBackgroundClick += windows.OnBackgroundClick;
            tooltip.gameObject.SetActive(false);

            windows.OnWindowCloseEvent += type =>
                                          {
                                              WindowClosed.Dispatch(type);
                                          };

            windows.OnWindowOpenedEvent += (type, wnd) =>
                                          {
                                              WindowOpened.Dispatch(type);
                                          };

            // Listeners are added only after the manager exists, because each handler calls into
            // windows.
            WindowRequestSignal?.AddListener(ShowWindow);
            WindowWithOptionsRequest?.AddListener(ShowWindowWithOptions);
            WindowHideRequest?.AddListener(HideWindows);

            // Called last, once every window is registered and all events are hooked up.
            windows.InitialShow();
        }

        void SetUpProperties()
        {
            // Takes the public properties whose type derives from either base view class, and
            // keeps that query for Start to reuse.
            var uiBaseProperties = GetType().GetProperties().Where(info => info.PropertyType.IsSubclassOf(typeof(UIGenericMonoBehaviour)) || info.PropertyType.IsSubclassOf(typeof(UIGenericMonoBehaviourView)) );
            uiBaseViewProps = uiBaseProperties;
            foreach (var uiProperty in uiBaseProperties)
            {
                // The true argument includes inactive children, so views that start hidden are
                // still found.
                var components = transform.GetComponentsInChildren(uiProperty.PropertyType, true);

                if (components.Length > 1)
                    Debug.LogError($"There are more than one object of type {uiProperty.PropertyType} in guiroot");

                // When there are duplicates only the first component found is used; when there are
                // none the property is set to null.
                uiProperty.SetValue(this, components.FirstOrDefault());
            }
        }

        void ShowWindow(WindowType id)
        {
            windows.ShowWindowById(id);
        }

        void ShowWindowWithOptions(WindowType id, IWindowOptions options)
        {
            windows.ShowWindowById(id, options);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Mirrors the subscriptions made in Start so the signals stop calling into a destroyed
            // root.
            WindowRequestSignal?.RemoveListener(ShowWindow);
            WindowWithOptionsRequest?.RemoveListener(ShowWindowWithOptions);
            WindowHideRequest?.RemoveListener(HideWindows);

            instance = null;
        }

        public static GUIRoot instance;

        public LayerMask UIOnlyLayerMask;

        private Canvas             overheadUICanvas;

        LayerMask defaultMainCameraLayerMask;

        public LeanTweenType windowOpeningType;
        public float windowOpeningTime;

        public void ToggleOverheadUI(bool enable)
        {
            // Does nothing until Start has looked up the overhead canvas.
            if(overheadUICanvas != null)
                overheadUICanvas.enabled = enable;
        }

        public Camera UICamera;
        IEnumerable<PropertyInfo> uiBaseViewProps;

        /// <summary>
        /// For example, a coins-only price with spendBucksIfNecessary true shows the bucks-needed
        /// message, yet confirming opens the bank on coins, because the coins check is tested
        /// first.
        /// </summary>
        public void NeedMoneyMsg(ItemPrice price, bool spendBucksIfNecessary = false)
        {
            if (spendBucksIfNecessary)
            {
                confirmWnd.OnBucksNeeded();
            }
            else
            {
                confirmWnd.OnNeedMoney(price);
            }

            // A coins-only price opens the bank on coins and every other case opens it on
            // FitBucks. Each confirm also logs a "Bank Open" analytics event.
            if (price.IsCoinsOnly())
                confirmWnd.OnConfirm = () =>
                                       {
                                            ShowWindowWithOptions(new Bank(),
                                                                   new BankWindowOptions {Currency = CurrencyType.Coins});
                                           Analytics.DetailedGameEvent("Bank Open","From","PopUp");
                                       };
            else if (price.IsBucksOnly() || spendBucksIfNecessary)
                confirmWnd.OnConfirm = () =>
                                       {
                                            ShowWindowWithOptions(new Bank(), new BankWindowOptions {Currency = CurrencyType.FitBucks});
                                           Analytics.DetailedGameEvent("Bank Open","From","PopUp");
                                       };
            else
            {
                confirmWnd.OnConfirm = () =>
                                       {
                                           ShowWindowWithOptions(new Bank(), new BankWindowOptions {Currency = CurrencyType.FitBucks});
                                           Analytics.DetailedGameEvent("Bank Open","From","PopUp");
                                       };
            }

            // Hides the overhead canvas while the money popup is shown.
            ToggleOverheadUI(false);
        }

        /// <summary>
        /// Needs a live root whose Start has run; otherwise instance or windows is null.
        /// </summary>
        public static void HideWindows()
        {
            instance.windows.OnShowDefault();
        }
    }
}
