/*
 * Shows what something costs: either a row of cost items for coins, fitbucks and resources, or a
 * countdown timer in place of the items. Callers go through the lazily created Mediator, whose two
 * SetView overloads switch between the resources panel and the timer panel and fill the view's
 * private state. Update then counts down the stored timed process each frame. The mediator raises
 * hint events for resource items, and Awake relays them to the view's own events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using GalraLio.MyGym.Core.Assets;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Presentation.Providers;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI
{
    public class CostViewSubList : UIViewSubList<CostViewSubListItem>
    {
        #region Fields & props

        /// <summary>
        /// Set only by the mediator's SetView overloads. While it is non-null, Update refreshes the
        /// timer text every frame.
        /// </summary>
        private ITimedProcess timedProcess;

        public UnityEvent onTimerFinished = new UnityEvent();

        [CanBeNull] private CostViewSubListMediator mediatorInstance;
        /// <summary>
        /// Built on first access. Awake touches it first, so the event relays are hooked up before
        /// any caller uses it.
        /// </summary>
        public  CostViewSubListMediator Mediator => mediatorInstance ?? (mediatorInstance = new CostViewSubListMediator(this));

        #endregion

        # region Unity lifecycle

        [UsedImplicitly]
        void Awake()
        {
            // itemsRoot points at the resources panel, so the list items are created under the
            // panel that the cost overload of SetView shows.
            itemsRoot = genericView.GetTransform("resourcesPanel", false);

            // The lambdas read the view's events at call time, so subscribers added after Awake
            // still get relayed requests.
            Mediator.onShowHintRequest += (type, transform) => { onShowHintRequest?.Invoke(type, transform); };
            Mediator.onHideTooltipRequest += () => { onHideTooltipRequest?.Invoke(); };
        }

        [UsedImplicitly]
        void Update()
        {
            if (timedProcess == null)
                return;

            UpdateTimerView();

            // The field is cleared before the event fires. The event therefore fires once per
            // process, and a handler can start a new process through SetView without it being
            // wiped out.
            if (timedProcess.TimeLeft <= 0f)
            {
                timedProcess = null;
                onTimerFinished.Invoke();
            }
        }

        #endregion
        
        #region Private methods

        private void UpdateTimerView()
        {
            // A null process shows zero time, so a SetView call with a null process leaves the
            // text at zero and Update stays idle.
            var timeSpan = TimeSpan.FromSeconds(timedProcess?.TimeLeft ?? 0f);
            genericView.SetText("timeText", PrintHelper.GetTimeString(timeSpan));
        }

        #endregion

        #region Mediator

        /// <summary>
        /// Nested, so it can write the view's private timedProcess field and call UpdateTimerView
        /// directly.
        /// </summary>
        public class CostViewSubListMediator
        {
            public event Action<StorableType, RectTransform> onShowHintRequest;
            public event Action onHideTooltipRequest;

            private CostViewSubList view;

            public CostViewSubListMediator(CostViewSubList costViewSubList)
            {
                view = costViewSubList;
            }

            public void SetView(ITimedProcess timedProcess)
            {
                view.genericView.SetActive("resourcesPanel", false);
                view.genericView.SetActive("timerPanel", true);

                view.timedProcess = timedProcess;
                // Refreshing here fills the timer text at once instead of waiting for the next
                // Update.
                view.UpdateTimerView();
            }

            public void SetView(Cost cost, IPlayerProfileInteractionProvider profile)
            {
                view.genericView.SetActive("resourcesPanel", true);
                view.genericView.SetActive("timerPanel", false);

                // Clearing the process stops Update from overwriting the hidden timer text and
                // from firing onTimerFinished later.
                view.timedProcess = null;

                KeyValuePair<StorableType, int>[] resources = null;
                int itemsOnView;
                // Counts the item slots. A coin or bucks amount takes one slot and each resource
                // takes one. For example, ResourcesAndCoins with two resources gives three slots,
                // and None gives zero, so the loop below never runs.
                switch (cost.type)
                {
                    case Cost.CostType.None:
                        itemsOnView = 0;
                        break;
                    case Cost.CostType.CoinsOnly:
                    case Cost.CostType.BucksOnly:
                        itemsOnView = 1;
                        break;
                    case Cost.CostType.ResourcesOnly:
                        resources = cost.resources.ToArray();
                        itemsOnView = cost.resources.Count;
                        break;
                    case Cost.CostType.ResourcesAndCoins:
                        resources = cost.resources.ToArray();
                        itemsOnView = cost.resources.Count + 1;
                        break;
                    default:
                        // Thrown for any CostType value that no case handles.
                        throw new ArgumentOutOfRangeException();
                }

                view.UpdateItemsCount(itemsOnView);
                // Runs on every item before SetResource adds new startHint and endHint listeners
                // to it.
                foreach (var item in view.items)
                    item.ClearHintCallbacks();

                // The index i walks the slots and j walks the resources. When a currency takes
                // slot 0, j lags i by one. With ResourcesAndCoins and two resources: i=0 is coins,
                // i=1 uses resources[0], i=2 uses resources[1]. With ResourcesOnly, j equals i
                // throughout.
                for (int i = 0, j = 0; i < itemsOnView; ++i)
                {
                    var itemView = view[i];
                    if (cost.type != Cost.CostType.ResourcesOnly && i == 0)
                    {
                        if (cost.type == Cost.CostType.BucksOnly)
                            SetBucks(itemView, cost.value, profile);
                        else
                            SetCoins(itemView, cost.value, profile);

                        continue;
                    }

                    SetResource(itemView, resources[j], profile);
                    j++;
                }
            }

            /// <summary>
            /// Fills one item with the resource icon, an owned/needed count and the fitbucks price
            /// of the shortfall. It is the only setter that attaches hint listeners.
            /// </summary>
            private void SetResource(CostViewSubListItem itemView, KeyValuePair<StorableType, int> resource, IPlayerProfileInteractionProvider profile)
            {
                var hasCount = profile.storage.GetResourcesCount(resource.Key);
                var needCount = resource.Value;

                var shopInfo = DataTables.instance.resourceShop[resource.Key.Id];

                // Price per unit times the missing units, clamped at zero. For example, bucks=5,
                // need 4 and have 1 gives 5*3=15; have 6 gives 0.
                var fitbucksCost = shopInfo.bucks * Mathf.Max(0, resource.Value - profile.storage.GetResourcesCount(resource.Key));

                var enough = hasCount >= needCount;

                // Short: the owned count is red inside an otherwise dark-gray "have/need" text
                // with a white outline. Enough: the whole text uses the success color with a black
                // outline.
                var countColor = !enough ? "red" : "#B0E727FF";
                var shadowColor    = !enough ? Color.white : Color.black;
                var text = !enough
                    ? $"<color=#333333><color={countColor}>{hasCount}</color>/{needCount}</color>"
                    : $"<color={countColor}>{hasCount}/{needCount}</color>";

                itemView.genericView.GetComponent<Outline>(CommonGUIPaths.Texts.ItemCount).effectColor = shadowColor;
                itemView.genericView.SetSprite(CommonGUIPaths.Images.ItemIcon, Storable.GetIcon(resource.Key));
                itemView.genericView.SetText(CommonGUIPaths.Texts.ItemCount, text);

                itemView.genericView.SetActive(CommonGUIPaths.Panels.GoalReachedPanel, enough);
                // Exactly one of the two panels is active: the reached marker when stock suffices,
                // or the fitbucks price when it falls short.
                itemView.genericView.SetActive(CommonGUIPaths.Panels.FitbucksCostPanel, !enough);
                itemView.genericView.SetText(CommonGUIPaths.Texts.FitbucksCost, fitbucksCost.ToString());


                // The listener captures this resource's key, so the hint names the item's own
                // resource and the item's RectTransform as anchor.
                itemView.startHint.AddListener(((item) => { onShowHintRequest?.Invoke(resource.Key, (RectTransform)item.transform); }));
                itemView.endHint.AddListener((item) => { onHideTooltipRequest?.Invoke(); });
            }

            /// <summary>
            /// Shows the bucks amount in dark gray with the first icon from commonIcons. The price
            /// panel shows the amount itself and appears only when the profile holds fewer fitbucks
            /// than needed.
            /// </summary>
            private void SetBucks(UIGenericMonoBehaviour itemView, int count, IPlayerProfileInteractionProvider profile)
            {
                var sprite = SingletonResource<GUICollections>.instance.commonIcons.array[0];
                var enough = profile.fitBucks >= count;

                var shadowColor = Color.white;
                var text        = $"<color=#333333>{count}</color>";

                itemView.genericView.GetComponent<Outline>(CommonGUIPaths.Texts.ItemCount).effectColor = shadowColor;
                itemView.genericView.SetSprite(CommonGUIPaths.Images.ItemIcon, sprite);
                itemView.genericView.SetText(CommonGUIPaths.Texts.ItemCount, text);
                itemView.genericView.SetActive(CommonGUIPaths.Panels.GoalReachedPanel, enough);
                itemView.genericView.SetActive(CommonGUIPaths.Panels.FitbucksCostPanel, !enough);
                itemView.genericView.SetText(CommonGUIPaths.Texts.FitbucksCost, count.ToString());
            }

            private void SetCoins(UIGenericMonoBehaviour itemView, int count, IPlayerProfileInteractionProvider profile)
            {
                var hasCoins = profile.coins;
                var needCoins = count;
                // The coin shortfall is converted to fitbucks. The result is displayed only in the
                // price panel, which is active only when coins fall short.
                var fitbucksCost = CurrencyExchange.CoinsToFitBucks(needCoins - hasCoins);
                var enough = hasCoins >= needCoins;

                var countColor = !enough ? "red" : "#B0E727FF";
                var shadowColor    = !enough ? Color.white : Color.black;
                var text = !enough
                    ? $"<color=#333333><color={countColor}>{hasCoins}</color>/{needCoins}</color>"
                    : $"<color={countColor}>{hasCoins}/{needCoins}</color>";

                itemView.genericView.GetComponent<Outline>(CommonGUIPaths.Texts.ItemCount).effectColor = shadowColor;
                itemView.genericView.SetSprite(CommonGUIPaths.Images.ItemIcon, SingletonResource<GUICollections>.instance.GetSpriteCoins());
                itemView.genericView.SetText(CommonGUIPaths.Texts.ItemCount, text);

                itemView.genericView.SetActive(CommonGUIPaths.Panels.GoalReachedPanel, enough);
                itemView.genericView.SetActive(CommonGUIPaths.Panels.FitbucksCostPanel, !enough);
                itemView.genericView.SetText(CommonGUIPaths.Texts.FitbucksCost, fitbucksCost.ToString());
                
                // Font size is set on every call for coin items; resource and bucks items never
                // set it.
                itemView.genericView.GetComponent<Text>(CommonGUIPaths.Texts.ItemCount).fontSize = 40;
            }
        }

        #endregion

        #region Events

        public event Action<StorableType, RectTransform> onShowHintRequest;
        public event Action                              onHideTooltipRequest;

        #endregion
    }
}
