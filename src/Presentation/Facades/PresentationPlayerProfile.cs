/*
 * Presents the player profile: currency totals, level data, spending checks and storage warnings.
 * PresentationPlayerProfileBase reads coins and fit bucks from the injected wallet. It forwards
 * level, experience, reward and spending queries to the profile logic through the
 * IPlayerProfileInteractionProvider members, and links the debug view's save delete to
 * ResetAccount. The Demo variant adds nothing to storage. The Game variant exposes the injected
 * storage. It turns storage-full events into a confirm window or a direct upgrade offer, and shows
 * a money-shortage message on a not-enough-money event.
 */
using System;
using System.Linq;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile.Facade;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.Presentation.Base;
using GalraLio.MyGym.Presentation.Facades.Interfaces.PlayerProfile;
using GalraLio.MyGym.Presentation.Helpers;
using GalraLio.MyGym.Presentation.Providers;
using GalraLio.MyGym.View;
using GalraLio.MyGym.View.Actors;
using GalraLio.MyGym.View.CameraHelpers;
using GalraLio.MyGym.View.Rooms;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.FacadesBase;
using UnityEngine;

namespace GalraLio.MyGym.Presentation.Facades
{
    /// <summary>
    /// Заглушка общего класса для PresentationPlayerProfile
    /// (аналогично PlayerProfileLogicBase)
    /// Добавлена чтобы убрать дублирование интерфейсов IPresentationPlayerProfile и IPlayerProfileInteractionProvider
    /// через выделение common реализации класса во внутрюняшный класс (для того чтобы можно было разделить
    /// PresentationPlayerProfileDemo/Game)
    /// </summary>
    public abstract class PresentationPlayerProfileBase :
        BasePresenter<IPresentationPlayerProfile, ILogicPlayerProfile>,
        IPresentationPlayerProfile,
        IPlayerProfileInteractionProvider
    {
        [Inject]
        public ResetAccount ResetAccount { get; set; }

        [Inject]
        public IWallet Wallet { get; set; }
        
        [Inject]
        public WindowRequestSignal WindowRequestSignal { get; set; }
        
        /// <summary>
        /// Raised by OnLevelUp with the new level before the level-up sound plays.
        /// </summary>
        public event LevelUpEvent onLevelUp;

        /// <summary>
        /// Read from the wallet on every get, not cached, so it always matches the wallet's current
        /// coin amount; fitBucks works the same way.
        /// </summary>
        public int coins
        {
            get { return this.Wallet.GetAmountOf(CurrencyType.Coins); }
        }

        public int fitBucks
        {
            get { return this.Wallet.GetAmountOf(CurrencyType.FitBucks); }
        }

        /// <summary>
        /// Marked for BridgeBinder under onPlayerProfileUpdatedEvent; the body does nothing here.
        /// </summary>
        [BridgeBinder.BindBridgeEvent("onPlayerProfileUpdatedEvent")]
        void OnPlayerProfileUpdatedEvent()
        {
        }

        /// <summary>
        /// Bound to onStorageIsFullEvent and passes the flag to the virtual WarnStorageIsFull,
        /// which only the Game variant fills in.
        /// </summary>
        [BridgeBinder.BindBridgeEvent("onStorageIsFullEvent")]
        void OnStorageIsFullEvent(bool showWarningFirst)
        {
            this.WarnStorageIsFull(showWarningFirst);
        }

        // from IPlayerProfileInteractionProvider
        int IPlayerProfileInteractionProvider.level
        {
            // These explicit members forward straight to the profile logic, so callers through the
            // interface see the logic's values.
            get { return logic.level; }
        }

        Cost IPlayerProfileInteractionProvider.levelUpReward
        {
            get { return logic.levelUpReward; }
        }

        int IPlayerProfileInteractionProvider.experience
        {
            get { return logic.experience; }
        }

        /// <summary>
        /// The base reports no storage; PresentationPlayerProfileGame overrides this with its
        /// injected IStorage.
        /// </summary>
        public virtual IStorage storage
        {
            get { return null; }
        }

        protected override void Start()
        {
            base.Start();
            // The debug view's confirmed "delete save" resets the account (both live in the scene).
            if (gui.dbgView != null) gui.dbgView.onPerformSaveGameDelete += ResetAccount.Dispatch;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// The result is the logic's own, including whether fit bucks may cover a coin shortfall
        /// when spendBucksIfNecessary is set.
        /// </summary>
        bool IPlayerProfileInteractionProvider.SpendMoney(ItemPrice cost, MoneyInfo info, bool spendBucksIfNecessary)
        {
            return logic.SpendMoney(cost, info, spendBucksIfNecessary);
        }

        bool IPlayerProfileInteractionProvider.CanSpend(ItemPrice cost)
        {
            return logic.CanSpend(cost);
        }

        /// <summary>
        /// Maps to the logic's GetPriceShortage, the part of cost the player lacks.
        /// </summary>
        ItemPrice IPlayerProfileInteractionProvider.GetShortageCost(ItemPrice cost)
        {
            return logic.GetPriceShortage(cost);
        }

        /// <summary>
        /// Empty in the base, so a storage-full event has no visible effect in the Demo variant.
        /// </summary>
        public virtual void WarnStorageIsFull(bool showWarningFirst)
        {
        }

        void OnLevelUp(int level)
        {
            // The null check keeps the raise from throwing when nothing is subscribed.
            if (onLevelUp != null)
                onLevelUp(level);

            Sound.instance.LevelUp();
        }
    }

    /// <summary>
    /// Demo variant: adds no behaviour beyond the base, so storage stays null and storage-full
    /// warnings are ignored.
    /// </summary>
    [AddComponentMenu("Kingdom/Presentation/Facades/Presentation Player Profile Demo")]
    [DisallowMultipleComponent]
    public class PresentationPlayerProfileDemo
        : PresentationPlayerProfileBase
    {
        protected void Start()
        {
            base.Start();
        }
    }

    [AddComponentMenu("Kingdom/Presentation/Facades/Presentation Player Profile Game")]
    [DisallowMultipleComponent]
    public class PresentationPlayerProfileGame : PresentationPlayerProfileBase
    {
        /// <summary>
        /// Assigned in the Inspector; no member shown here reads it.
        /// </summary>
        public GalraLio.MyGym.View.UI.OverheadUI.Components.SingleActionIcon.Holder storageOverheadIcon;

        [Inject]
        public LogicTutorial LogicTutorial { get; set; }

        [Inject]
        public Game Game { get; set; }

        [Inject]
        public IStorage Storage { get; set; }

        /// <summary>
        /// Returns the injected Storage, so it is null until injection has run.
        /// </summary>
        public override IStorage storage
        {
            get
            {
                return Storage;
            }
        }

        public override void Subscribe(ILogicPlayerProfile playerProfile) 
        {
            base.Subscribe(playerProfile);
        }

        /// <summary>
        /// After loading, asks the HUD to refresh.
        /// </summary>
        [BridgeBinder.BindBridgeEvent("onPostLoadEvent")]
        void OnPostLoadEvent()
        {
            gui.hud.RequestUpdateHUD();
        }

        [BridgeBinder.BindBridgeEvent("onNotEnoughMoneyEvent")]
        void OnNotEnoughMoneyEvent(ItemPrice price, bool spendBucksIfNecessary)
        {
            // Passes the shortfall price and the fit-bucks flag to the GUI's money message.
            this.gui.NeedMoneyMsg(price, spendBucksIfNecessary);
        }

        /// <summary>
        /// With showWarningFirst, the confirm window warns first and only its confirm opens the
        /// upgrade offer; without it, the offer opens at once.
        /// </summary>
        public override void WarnStorageIsFull(bool showWarningFirst)
        {
            if (showWarningFirst)
            {
                gui.confirmWnd.OnStorageNotEnough();
                // Set after OnStorageNotEnough so the handler applies to the warning that call
                // just prepared.
                gui.confirmWnd.OnConfirm = ShowUpgradeStorageWindow;
            }
            else
            {
                ShowUpgradeStorageWindow();
            }
        }

        void ShowUpgradeStorageWindow()
        {
            var storage = this.Storage;

            // When no upgrade is left, this logs an error and opens no window.
            if (!storage.CanUpgrade)
            {
                Debug.LogError("PresentationStorage : upgrade not available");
                return;
            }

            var nextCost = storage.CapacityUpgradeCost;
            var nextCap = storage.CapacityNext;

            // Opens a purchase window for the next upgrade cost; OnBuyClicked runs when the player
            // confirms.
            var shopWnd = PresentationBuyHelper.BuyWithResources(
                gui, this, nextCost, OnBuyClicked);
            
            shopWnd.header = Loc.Get("storageExpandHeader");

            var roomView = shopWnd.IsolateHeader("expandStorage");
            // With Capacity 50 and CapacityNext 75, the header shows from 50, to 75 and diff +25.
            roomView.SetText("from", storage.Capacity.ToString());
            roomView.SetText("to", nextCap.ToString());
            roomView.SetText("diff",  "+" + (nextCap - storage.Capacity));
            roomView.SetText("description", Loc.Get("storageExpandIncreaseCap"));
            
            shopWnd.actionButtonPrefixText = Loc.Get("idUpgrade");

            // Отключаем взаимодействие с комнатами клуба времени презентации окна
            // клуба - т.к. пока идёт анимация он может отвечать непоследовательно.
            // Возвращаем возможность взаимодействия по окончании анимации.
            clubInteractionProvider.AllowRoomsActivation(false);
            // Room activation comes back only in the centering callback, so rooms stay blocked
            // until the camera reaches the storage point.
            CameraController.instance.CenterCameraOn(
                new Vector3(-3.6f, 0f, 0.2f),
                obj => { clubInteractionProvider.AllowRoomsActivation(true); });
        }

        void OnBuyClicked()
        {
            // The success message is shown only when BuyNextUpgrade returns true, and it quotes
            // the capacity read after the upgrade.
            if (Storage.BuyNextUpgrade())
                gui.confirmWnd.OnCustom(
                    Loc.Get("storageUpgradedHeader"), Loc.Get("storageUpgradedMessage", Storage.Capacity));
        }

        void OnCameraControllerCenteringCompleted(bool cancelled)
        {
            clubInteractionProvider.AllowRoomsActivation(true);
        }
    }
}
