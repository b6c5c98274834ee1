/*
 * Connects the juice bar's game-side view to LogicJuiceBar. It covers the juice-making window, the
 * fruit tree actors and their overhead icons, the floating juice cloud, the HUD button and the
 * skip panel. Awake creates the tree cursors and hooks tree clicks, and Start binds the window
 * callbacks, the interaction provider events and the juice cloud refresh loop; OnDestroy detaches
 * the window, provider, logic and tree subscriptions again. The selected tree is held in
 * selectedTree, which SelectTree alone changes and which decides which overhead icon is in front
 * and whether the HUD skip panel shows. A recipe picked by a drag is kept in currentRecipe until
 * MakeJuice runs after the drop, and then cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.JuiceBar;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Person.Info;
using GalraLio.MyGym.Data.Estate.Info;
using GalraLio.MyGym.Logic;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.JuiceBar;
using GalraLio.MyGym.Logic.JuiceBar.Facade;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Presentation.Providers;
using GalraLio.MyGym.View;
using GalraLio.MyGym.View.Actors;
using GalraLio.MyGym.View.CameraHelpers;
using GalraLio.MyGym.View.Data;
using GalraLio.MyGym.View.Juice;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.HUD.Elements.Buttons;
using GalraLio.MyGym.View.UI.Juice;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.View.UI.OverheadUI;
using GalraLio.MyGym.View.UI.OverheadUI.Components;
using GalraLio.MyGym.View.UI.OverheadUI.Components.Juice;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.MyGym.View.UI.WindowTypes;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.Strange.Signals;
using strange.extensions.mediation.impl;

namespace GalraLio.MyGym.Presentation.Facades
{
    /// <summary>
    /// Unity component facade for the juice bar room. Every handler reaches the game rules through
    /// the base field logic, which Subscribe sets, rather than through the injected LogicJuiceBar
    /// property.
    /// </summary>
    [DisallowMultipleComponent]
    [AddComponentMenu("Kingdom/Presentation/Facades/Presentation Juice Bar Game")]
    public class PresentationJuiceBarGame : PresentationJuiceBarBase
    {
        /// <summary>
        /// These properties are filled by Strange's [Inject] and are null until injection has run.
        /// None of them is read in Awake, only in Start, in the handlers and in the coroutines.
        /// </summary>
        [Inject] public LogicJuiceBar LogicJuiceBar { set; get; }
        [Inject] public LogicTutorial LogicTutorial { set; get; }
        [Inject] public IPlayerProfileManager PlayerProfile { get; set; }
        [Inject] public IStorage Storage { set; get; }
        [Inject] public WindowRequestSignal WindowRequestSignal { set; get; }
        /// <summary>
        /// Inside this class the name DateTime refers to this injected IDateTime property, so
        /// DateTime.UtcNow in UpdateSkipPanel reads the injected clock and not System.DateTime.
        /// </summary>
        [Inject] public IDateTime DateTime { get; set; }

        /// <summary>
        /// UpdateTreeUI builds a new overhead icon from this prefab for both tree states that show
        /// one: an unlocked tree with fruit and a locked tree that can be unlocked.
        /// </summary>
        [Header("Fruit tree Overhead UI")]
        [SerializeField] protected SingleActionIcon fruitTreeOverheadIconPrefab;
        /// <summary>
        /// Sprite shown over a locked tree whose canUnlock is true; clicking that icon opens the
        /// unlock purchase dialog.
        /// </summary>
        [SerializeField] protected Sprite fruitTreeUnlockAvailableIcon;
        /// <summary>
        /// World-space offset for the unlock icon over a locked tree, passed to
        /// ActorPositionWorldPositionProvider.
        /// </summary>
        [SerializeField] protected Vector3 lockedFruitTreeOverheadUIShift;
        /// <summary>
        /// World-space offset for the fruit-count icon over an unlocked tree.
        /// </summary>
        [SerializeField] protected Vector3 unlockedFruitTreeOverheadUIShift;

        /// <summary>
        /// Each cursor prefab is instantiated once in Awake. GetCursorObject returns the locked or
        /// the normal instance depending on the tree's unlocked flag.
        /// </summary>
        [SerializeField, Header("Fruit Tree Selection cursor settings")] protected GameObject treeSelectionLockedCursorPrefab;
        [SerializeField] protected GameObject treeSelectionCursorPrefab;

        /// <summary>
        /// Prefab for the short-lived juice icon that OnJuicerTransfer places over a visitor.
        /// </summary>
        [SerializeField, Header("Overhead UI")] protected SingleActionIcon characterOverheadIconPrefab;

        /// <summary>
        /// Holder for the juice cloud widget. It is instantiated in Start, and UpdateJuiceCloud
        /// replaces its items once a second.
        /// </summary>
        [SerializeField] protected BarJuiceCloudView.Holder juiceCloudView = new BarJuiceCloudView.Holder();

        /// <summary>
        /// Both times are handed to the camera stash move; cameraTimeMoveIn is also how long
        /// ShowMakeJuiceUIJob waits before it opens the window.
        /// </summary>
        [Header("Camera movement")]
        [SerializeField] protected float cameraTimeMoveIn;
        [SerializeField] protected float cameraTimeMoveOut;

        protected GameObject treeSelectionLockedCursorInstance;
        protected GameObject treeSelectionCursorInstance;

        /// <summary>
        /// The one tree currently marked selected, or null. It is compared by reference everywhere,
        /// so a tree counts as selected only if it is the same actor object.
        /// </summary>
        protected IFruitTreeActor selectedTree;
        /// <summary>
        /// Set in OnDragBegin from the slot index of the dragged recipe, then passed to logic.Make
        /// and reset to null in MakeJuice.
        /// </summary>
        protected JuiceRecipesTableData currentRecipe;

        /// <summary>
        /// Non-null while ShowMakeJuiceUIJob is running. ShowMakeJuiceUI ignores calls while it is
        /// set, and the job clears it when it finishes.
        /// </summary>
        private IEnumerator showMakeJuiceUIJob;

        /// <summary>
        /// -1 means no tween id is held; OnDestroy cancels the tween only when the value differs
        /// from -1.
        /// </summary>
        private int leanTweenUpdater = -1;

        /// <summary>
        /// Name of the child transform under the room's view object that the camera moves to before
        /// the juice window opens.
        /// </summary>
        static readonly string uiFocusPointName = "_UI_Focus_Point";

        /// <summary>
        /// Stores the logic instance in the base field logic. Start and the handlers read it, so
        /// this must be called before Start.
        /// </summary>
        public override void Subscribe(LogicJuiceBar logicJuiceBar)
        {
            logic = logicJuiceBar;
        }

        /// <summary>
        /// Creates the cursor instances and hooks the tree actors, the HUD button and the juice
        /// cloud kick request. It uses only the serialized fields and the base members, not the
        /// injected ones.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();


            // Each cursor is parented to this facade with worldPositionStays false, which keeps
            // its prefab-local pose, and starts hidden. A missing prefab leaves its instance null.
            if (treeSelectionLockedCursorPrefab != null)
            {
                treeSelectionLockedCursorInstance = Instantiate(treeSelectionLockedCursorPrefab);
                treeSelectionLockedCursorInstance.transform.SetParent(transform, false);
                treeSelectionLockedCursorInstance.SetActive(false);
            }

            if (treeSelectionCursorPrefab != null)
            {
                treeSelectionCursorInstance = Instantiate(treeSelectionCursorPrefab);
                treeSelectionCursorInstance.transform.SetParent(transform, false);
                treeSelectionCursorInstance.SetActive(false);
            }

            // actors is keyed by tree name, the same key InitTree and OnTreeActorClick look up.
            // Every actor's click is routed to OnTreeActorClick.
            if (actors != null)
            {
                foreach (IFruitTreeActor actor in actors.Values)
                {
                    actor.pointerClickEvent.AddListener(OnTreeActorClick);
                }
            }

            // HUD
            gui.hud.Get<JuiceBarHudButton>().Clicked += OnButtonJuiceBarClick;
            

            // CLOUD
            JuicerOrderIcon.instance.OnKickRequest = KickSelectedJuicer;
        }

        /// <summary>
        /// Binds the juice window, the order views, the room, character and equipment events and
        /// the juice cloud. It runs after injection, so Storage and LogicTutorial are available
        /// here.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            // A drop on the window starts the MakeJuice coroutine, while drag begin and end
            // maintain currentRecipe and the recipe highlights.
            gui.makeJuice.SubscribeOnDrop(OnDrop);
            gui.makeJuice.SubscribeOnDrag(OnDragBegin, OnDragEnd);
            // Each order view calls back with its own slot index, which OnClaimOrder and
            // OnSkipOrder use to index logic.Orders.
            foreach (var orderView in gui.makeJuice.orderViews)
            {
                orderView.OnClickCallback = OnClaimOrder;
                orderView.OnSkipCallback = OnSkipOrder;
                orderView.OnClickUnlockCallback = logic.OnOrderSlotUnlockClick;
            }

            // The recipe details panel asks Storage for resource counts through this delegate each
            // time it needs one.
            gui.makeJuice.recipeDetails.ResourceCount = Storage.GetResourcesCount;

            gui.makeJuice.UpdateOrdersCallback = UpdateOrders;
            gui.makeJuice.OnUpdateContentOnShow_Callback = UpdateMakeJuice;

            clubInteractionProvider.onRoomActivatedEvent += OnRoomActivatedEvent;
            clubInteractionProvider.onRoomDeactivatedEvent += OnRoomDeactivatedEvent;

            // Picking a character or a piece of equipment clears the tree selection. That also
            // hides the skip panel.
            characterInteractionProvider.onCharacterSelected += OnCharacterSelected;
            equipmentInteractionProvider.onEquipmentSelected += OnEquipmentSelected;

            // A city click on the window opens it only when no tutorial is running and the feature
            // is usable. A click on the locked window may show the level requirement.
            gui.makeJuice.onShowByCityClick += OnShowByCityClick;
            gui.JuiceBarLockedWindow.onShowByCityClick += CityClickLocker;

            // The storage button closes the window and waits for the camera to return from its
            // stash before opening the storage window. OnCameraUnstash unsubscribes itself, so it
            // fires only once for each click.
            gui.makeJuice.onStorageClick = () =>
            {
                gui.makeJuice.Hide();
                CameraController.instance.onTransformUnstashComplete += OnCameraUnstash;
            };

            // The storage button is disabled while any tutorial is running.
            gui.makeJuice.storageButtonEnableGetter = () => !LogicTutorial.IsAnyTutorialRunning;

            logic.onJuiceAddInOrder += OnAddToOrder;

            // The cloud icon is pinned at the fixed world position of JuiceCloud.instance, read
            // once here.
            juiceCloudView.Instantiate(this, true);
            juiceCloudView.icon.worldPositionProvider = new FixedWorldPositionProvider(JuiceCloud.instance.transform.position, true);
            juiceCloudView.instance.btn.onClick.AddListener(OnClickJuiceCloud);
            // Refresh loop that runs for as long as Unity keeps the coroutine on this component
            // alive.
            StartCoroutine(UpdateJuiceCloud());
        }

        /// <summary>
        /// Each target is null-checked before its handlers are removed. Nulling actors at the end
        /// makes later InitTree and UpdateFruitTree calls fall through to their warning branch.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            // A tween id other than -1 is cancelled here.
            if (leanTweenUpdater != -1)
            {
                LeanTween.cancel(leanTweenUpdater);
            }

            if (gui != null)
            {
                if (gui.makeJuice != null)
                {
                    gui.makeJuice.onShowByCityClick -= OnShowByCityClick;
                    gui.makeJuice.storageButtonEnableGetter = null;
                    gui.makeJuice.onStorageClick = null;
                    gui.makeJuice.UpdateOrdersCallback = null;
                    gui.makeJuice.recipeDetails.ResourceCount = null;
                    gui.makeJuice.OnUpdateContentOnShow_Callback = null;

                    foreach (var orderView in gui.makeJuice.orderViews)
                    {
                        orderView.OnClickCallback = null;
                        orderView.OnSkipCallback = null;
                        orderView.OnClickUnlockCallback = null;
                    }
                }

                if (gui.JuiceBarLockedWindow != null)
                {
                    gui.JuiceBarLockedWindow.onShowByCityClick -= CityClickLocker;
                }
            }

            if (characterInteractionProvider != null)
            {
                characterInteractionProvider.onCharacterSelected -= OnCharacterSelected;
            }

            if (equipmentInteractionProvider != null)
            {
                equipmentInteractionProvider.onEquipmentSelected -= OnEquipmentSelected;
            }

            if (clubInteractionProvider != null)
            {
                clubInteractionProvider.onRoomActivatedEvent -= OnRoomActivatedEvent;
                clubInteractionProvider.onRoomDeactivatedEvent -= OnRoomDeactivatedEvent;
            }

            if (logic != null)
            {
                logic.onJuiceAddInOrder -= OnAddToOrder;
            }

            if (actors != null)
            {
                foreach (IFruitTreeActor actor in actors.Values)
                {
                    actor.pointerClickEvent.RemoveListener(OnTreeActorClick);
                }

                // After this, tree lookups fail their actors != null check.
                actors = null;
            }
        }


        /// <summary>
        /// Endless loop that, once per second, re-enables the cloud icon and replaces its items
        /// with the grouped ready orders from GetOrdersReadyInfo, keeping only the values. With no
        /// ready orders the list is empty but the icon stays active.
        /// </summary>
        public IEnumerator UpdateJuiceCloud()
        {
            while (true)
            {
                juiceCloudView.icon.gameObject.SetActive(true);
                juiceCloudView.instance.items = GetOrdersReadyInfo().Select(i => i.Value).ToList();
                yield return new WaitForSeconds(1.0f);
            }
        }

        public void OnClickJuiceCloud()
        {
            // Each ready order is claimed at its own index. Indices are claimed in descending
            // order so that claims at higher slots are made before lower ones.
            var readyIndices = logic.Orders.Select((order, i) => new { order, i })
                .Where(x => x.order.Time != null && x.order.Time.SecondsToFinish <= 0)
                .Select(x => x.i)
                .OrderByDescending(i => i)
                .ToList();
            // readyIndices is fully built by ToList before the first claim, so claiming does not
            // change which indices this loop visits.
            foreach (var index in readyIndices)
            {
                logic.ClaimOrder(index);
            }
        }

        /// <summary>
        /// Lists the type of every order whose SecondsToFinish is at or below zero, in the order of
        /// logic.Orders. Duplicates are kept: two ready apple orders give apple twice.
        /// </summary>
        public StorableType[] GetOrdersReadyAsResourceSequence()
        {
            var orders = logic.Orders;
            return orders.Where(order => order.Time.SecondsToFinish <= 0).Select(order => order.Type).ToArray();
        }

        /// <summary>
        /// Keeps orders whose timer exists and has run out, groups them by juice type, and gives
        /// each group its count and the index of its first order in source order. Groups are sorted
        /// by that index, highest first. Example: ready orders 0 apple, 1 orange and 2 apple give
        /// apple (count 2, index 0) and orange (count 1, index 1), returned as (1, orange×1) and
        /// then (0, apple×2). The query is lazy, so it reads logic.Orders when it is enumerated.
        /// </summary>
        public IEnumerable<KeyValuePair<int, StorageItemInfo>> GetOrdersReadyInfo()
        {
            var orders = logic.Orders;
            return from x in orders.Select((order, i) => new { order, i })
                where x.order.Time != null && x.order.Time.SecondsToFinish <= 0 
                group x by x.order.Type into y
                select new { resType = y.Key, count = y.Count(), index = y.First().i } into result
                orderby result.index descending 
                select new KeyValuePair<int, StorageItemInfo>(result.index, new StorageItemInfo(result.resType, result.count));
        }

        /// <summary>
        /// Rebuilds the juice window from the logic: it clears any tree selection, sets the order
        /// slot count, fills the recipe slots and the unlock price, and then recalculates the
        /// orders.
        /// </summary>
        public override void UpdateMakeJuice()
        {
            if (selectedTree != null)
            {
                SelectTree(null);
            }

            MakeJuiceView view = gui.makeJuice;

            // Orders
            gui.makeJuice.orderSlotsAvailable = logic.orderSlotsAvailable;

            // Recepes
            var juices = logic.availableJuices;

            int juicesCount = juices.Count;
            // Slots past the number of available juices are hidden. For example, with 5 slots and
            // 3 juices, slots 3 and 4 are hidden and slots 0 to 2 get that juice's icon and
            // attention flag from IsJuiceNeeded.
            for (int i = 0; i < view.recipes.Count; i++)
            {
                view.recipes[i].gameObject.SetActive(i < juicesCount);
                if (i < juicesCount)
                {
                    StorableType juiceType = juices[i];
                    view.recipes[i].icon = Storable.GetIcon(juiceType);
                    view.recipes[i].attention = logic.IsJuiceNeeded(juiceType);
                }
            }

            gui.makeJuice.orderSlotUnlockPrice = logic.GetOrderUnlockCost();
            // UpdateOrders runs logic.CalcOrders before the window gets the order list.
            UpdateOrders();
        }

        /// <summary>
        /// Opens the buy-with-bucks dialog only when PlayerProfile reports a shortage for the
        /// recipe cost; with a null shortage nothing happens.
        /// </summary>
        public override void BuyShortageOfFruits(JuiceRecipesTableData recipe)
        {
            Cost costRecipe = recipe.cost;
            ItemPrice priceShortage = PlayerProfile.GetPriceShortage(costRecipe.ToItemPrice());

            if (priceShortage != null)
            {
                gui.confirmWithBucks.OnNeedResources(priceShortage, playerProfileInteractionProvider.storage.GetExtraBucksPrice(costRecipe.ToItemPrice()).value, false, true);

                gui.confirmWithBucks.OnOpenShop = () =>
                {
                    WindowWithOptionsRequest.Dispatch(new Bank(), new BankWindowOptions { Currency = CurrencyType.FitBucks });
                    Analytics.DetailedGameEvent("Bank Open", "From", "PresentationJuiceBar:BuyShortageOfFruits");
                };

                // The window is reopened only when the logic reports that the purchase went
                // through.
                gui.confirmWithBucks.OnConfirm = () =>
                                                 {
                                                     if (logic.BuyShortageOfFruits(recipe))
                                                     {
                                                         gui.makeJuice.Show();
                                                     }
                                                 };
            }
        }

        /// <summary>
        /// Looks up the tree actor by name and initialises it with the room's conductor and display
        /// mode, then builds its overhead icon. An unknown name, or actors being null, only logs a
        /// warning.
        /// </summary>
        public override void InitTree(string treeName, bool unlocked, bool canUnlock, int unlockLevel, Cost unlockCost, int numFruits, int maxFruits, TimeSpan regenTotalTime, TimeSpan regenNextTimeLeft)
        {
            IFruitTreeActor actor;
            if (actors != null && actors.TryGetValue(treeName, out actor))
            {
                actor.Init(this, juiceBarRoomView.RoomConductor, juiceBarRoomView.ActorsDisplayMode, unlocked, canUnlock, unlockLevel, unlockCost, numFruits, maxFruits, regenTotalTime, regenNextTimeLeft);
                UpdateTreeUI(actor);
            }
            else
            {
                Debug.LogWarning(string.Format("There's no Juice Bar tree actor with a name '{0}' in a RoomObject of JuiceBar.", treeName));
            }
        }

        /// <summary>
        /// Pushes the new fruit and regeneration state into the named actor and rebuilds its icon.
        /// The skip panel is refreshed only if this actor is the selected tree.
        /// </summary>
        public override void UpdateFruitTree(string treeName, bool unlocked, bool canUnlock, int numFruits, TimeSpan regenTotalTime, TimeSpan regenNextTimeLeft)
        {
            IFruitTreeActor actor;
            if (actors != null && actors.TryGetValue(treeName, out actor))
            {
                actor.UpdateState(unlocked, canUnlock, numFruits, regenTotalTime, regenNextTimeLeft);
                UpdateTreeUI(actor);

                if (IsTreeSelected(actor))
                {
                    UpdateSkipPanel(actor);
                }
            }
            else
            {
                Debug.LogWarning(string.Concat("There's no Juice Bar tree actor with a name '", treeName, "' in a RoomObject of JuiceBar."));
            }
        }

        /// <summary>
        /// A negative index clears the selection. Otherwise the index counts tree actors found
        /// under the room object in hierarchy order, including inactive ones, and an index past the
        /// end is ignored. Passing the index of the tree that is already selected deselects it,
        /// because SelectTree defaults canDeselect to true.
        /// </summary>
        public override void SelectFruitTreeByIndex(int index)
        {
            if (index < 0)
            {
                SelectTree(null);
                return;
            }

            if (juiceBarRoomView != null && juiceBarRoomView.RoomObject)
            {
                IFruitTreeActor[] treeActors = juiceBarRoomView.RoomObject.GetComponentsInChildren<IFruitTreeActor>(true);

                if (treeActors.Length > index)
                {
                    SelectTree(treeActors[index]);
                }
            }
        }

        /// <summary>
        /// Starts at most one show job; calls made while one is still running do nothing.
        /// </summary>
        public override void ShowMakeJuiceUI()
        {
            if (showMakeJuiceUIJob == null)
            {
                showMakeJuiceUIJob = ShowMakeJuiceUIJob();
                StartCoroutine(showMakeJuiceUIJob);
            }
        }

        /// <summary>
        /// Bridge event: when a visitor is moved to the juicer, a random available juice's icon
        /// shows over that visitor for 3 seconds. Random.Range with int bounds excludes the
        /// maximum, so the index is between 0 and Count - 1. Nothing is shown if the visitor is not
        /// found, there are no juices or the prefab is unset.
        /// </summary>
        [BridgeBinder.BindBridgeEvent("OnJuicerTransfer")]
        void OnJuicerTransfer(int personId)
        {
            var visitor = characterInteractionProvider.GetCharacterActor(personId);
            if (visitor != null)
            {
                var juices = logic.availableJuices;
                if (juices.Count > 0 && characterOverheadIconPrefab != null)
                {
                    var randomType = juices.ElementAtOrDefault(UnityEngine.Random.Range(0, juices.Count));

                    var icon = new OverheadIconInstanceHolder<SingleActionIcon>(characterOverheadIconPrefab);
                    icon.instance.iconSprite = Storable.GetIcon(randomType);
                    icon.icon.autoHideDelay = 3.0f;
                    var worldPositionProvider = new ActorPositionWorldPositionProvider<int>(visitor, true);
                    icon.icon.worldPositionProvider = worldPositionProvider;

                    visitor.SetOverheadUIIcon(icon, false);
                }
            }
        }

        /// <summary>
        /// Returns the locked cursor for a locked tree and the normal cursor otherwise. Either can
        /// be null if its prefab was not set.
        /// </summary>
        public override GameObject GetCursorObject(IFruitTreeActor actor)
        {
            if (!actor.unlocked)
            {
                return treeSelectionLockedCursorInstance;
            }
            else
            {
                return treeSelectionCursorInstance;
            }
        }

        void OnShowByCityClick()
        {
            if (!LogicTutorial.IsAnyTutorialRunning)
            {
                if (logic.CanUseMyFeature.CanUse)
                {
                    ShowMakeJuiceUI();
                }
            }
        }

        /// <summary>
        /// Shows the locked window with the required level when that level is at least the player's
        /// level. For example, a required level of 5 with a player at level 5 still shows the
        /// window.
        /// </summary>
        public void CityClickLocker()
        {
            var res = logic.CanUseMyFeature;
            if(res.Level >= PlayerProfile.level)
            {
                gui.JuiceBarLockedWindow.Show();
                gui.JuiceBarLockedWindow.Description = Loc.Get("unlockJuiceBarMessage", res.Level);
            }
        }

        /// <summary>
        /// Making is deferred to a coroutine instead of running inside the drop callback.
        /// </summary>
        void OnDrop()
        {
            StartCoroutine(MakeJuice());
        }

        /// <summary>
        /// Returns the first order as the skippable target, or null when there are no orders.
        /// </summary>
        public ISkippable GetFirstOrderSkippable()
        {
            return !logic.Orders.Any() ? null : logic.Orders.First();
        }

        /// <summary>
        /// Finds the slot of the item being dragged and stores it in the static
        /// JuiceDragHandler.itemDraggedIndex for OnDragEnd. A negative index means the item is not
        /// one of the window's draggables.
        /// </summary>
        void OnDragBegin()
        {
            int index = gui.makeJuice.GetIndexOfDraggable(JuiceDragHandler.itemBeingDragged);
            JuiceDragHandler.itemDraggedIndex = index;

            // So user could not put draggable on top recipes list
            gui.makeJuice.OnDragBegin(index);

            // The slot index is used directly as an index into DataTables juiceRecipes. The
            // details panel and currentRecipe therefore come from that table row, and the slot's
            // attention flag is switched off while the drag lasts.
            if (index >= 0)
            {
                var recipes = DataTables.instance.juiceRecipes;
                currentRecipe = recipes[index];
                gui.makeJuice.recipeDetails.recipe = currentRecipe;
                gui.makeJuice.recipeDetails.inStorage = Storage.GetResourcesCount(currentRecipe.id);
                gui.makeJuice.recipeDetails.juiceName = Storable.Name(currentRecipe.id);
                gui.makeJuice.recipeDetails.time = PrintHelper.GetTimeString(currentRecipe.make_time);

                gui.makeJuice.recipes[index].attention = false;
                gui.makeJuice.UpdateArrows(logic.Orders);
            }
        }

        /// <summary>
        /// Restores the dragged slot's attention flag from IsJuiceNeeded, using the same index into
        /// availableJuices, after checking it against the recipe slot count. The window's drag
        /// state and arrows are then reset.
        /// </summary>
        void OnDragEnd()
        {
            int index = JuiceDragHandler.itemDraggedIndex;
            if (index >= 0 && index < gui.makeJuice.recipes.Count)
            {
                StorableType juiceType = logic.availableJuices[index];
                gui.makeJuice.recipes[index].attention = logic.IsJuiceNeeded(juiceType);
            }

            gui.makeJuice.OnDragEnd();
            gui.makeJuice.UpdateArrows(logic.Orders);
        }

        /// <summary>
        /// Only activation of the juice bar room refreshes the actors' display mode.
        /// </summary>
        void OnRoomActivatedEvent(string roomName)
        {
            if (roomName == juiceBarRoomView.RoomName)
            {
                UpdateActorsDisplayMode(roomName);
            }
        }

        /// <summary>
        /// Leaving the juice bar room also clears the tree selection and so hides the skip panel.
        /// </summary>
        void OnRoomDeactivatedEvent(string roomName)
        {
            if (roomName == juiceBarRoomView.RoomName)
            {
                UpdateActorsDisplayMode(roomName);
                SelectTree(null);
            }
        }

        void OnCharacterSelected(IPersonInfo personInfo, bool focus)
        {
            SelectTree(null);
        }

        void OnEquipmentSelected(int id, IEquipmentInfo equipmentInfo)
        {
            SelectTree(null);
        }

        /// <summary>
        /// In the active room, a click clears the character and equipment selection before
        /// SelectTree. Any tree-clearing handlers they trigger therefore run before the new
        /// selection is made, and a second click on the same tree deselects it. For a locked tree
        /// that cannot be unlocked, a dialog shows its unlock level. The canUnlock case does
        /// nothing here, because unlocking goes through the tree's overhead icon. Outside the room,
        /// the click only asks to move to the room, and only when the feature is usable.
        /// </summary>
        void OnTreeActorClick(string actorId, PointerEventData eventData)
        {
            IFruitTreeActor actor;
            if (actorId != null && actors != null && actors.TryGetValue(actorId, out actor))
            {
                if (juiceBarRoomView.IsActivated)
                {
                    characterInteractionProvider.SelectCharacter(PersonData.InvalidId);
                    equipmentInteractionProvider.DeselectEquipmentRequest();

                    SelectTree(actor);

                    if (actor.unlocked)
                    {
                        // Tree is already unlocked. Do nothing.
                    }
                    else if (actor.canUnlock)
                    {
                    }
                    else
                    {
                        gui.confirmWnd.OnCustom(Loc.Get("JuiceBarUnlockFruitTreeHeader", Loc.Get(string.Format("JuiceBarFruitTree_{0}", actor.id))),
                                                Loc.Get("JuiceBarUnlockFruitTreeMessage", actor.unlockLevel), null, false);
                    }
                }
                else
                {
                    if (logic.CanUseMyFeature.Type == CanUseFeatureResult.ResultType.CanUse)
                    {
                        clubInteractionProvider.TransitionToRoomRequest(juiceBarRoomView.RoomName);
                    }
                }
            }
        }

        /// <summary>
        /// Waits one frame, sets the HUD's modal confirm mode and moves the camera to the focus
        /// point if the room view has one. It then waits cameraTimeMoveIn seconds even without a
        /// focus point, clears the modal mode, shows the window and releases the job guard.
        /// </summary>
        public IEnumerator ShowMakeJuiceUIJob()
        {
            yield return null;
            gui.hud.modalModeConfirm = true;

            Transform target = juiceBarRoomView.ViewObject.transform.Find(uiFocusPointName);
            if (target != null)
            {
                CameraController.instance.StashCameraTransformAndMoveTo(target.transform.position, target.transform.rotation.eulerAngles, cameraTimeMoveIn, cameraTimeMoveOut);
            }

            if (cameraTimeMoveIn > 0)
            {
                yield return new WaitForSeconds(cameraTimeMoveIn);
            }

            gui.hud.modalModeConfirm = false;
            gui.makeJuice.Show();

            showMakeJuiceUIJob = null;
        }

        /// <summary>
        /// The selected character id is read when the dialog opens, so confirming kicks that
        /// visitor even if the selection changes meanwhile. An invalid id kicks nobody.
        /// </summary>
        void KickSelectedJuicer()
        {
            int selectedCharId = characterInteractionProvider.selectedCharacterId;
            gui.confirmWnd.OnCustom(Loc.Get("confirmSkipJuicerHeader"), Loc.Get("confirmSkipJuicerMessage"), null, true);
            gui.confirmWnd.OnConfirm = () =>
            {
                if (selectedCharId != PersonData.InvalidId)
                {
                    characterInteractionProvider.KickVisitor(selectedCharId);
                }
            };
        }

        /// <summary>
        /// The logic recalculates its orders first, so the window receives the updated list.
        /// </summary>
        void UpdateOrders()
        {
            // Update orders UI.
            logic.CalcOrders();

            gui.makeJuice.Orders = logic.Orders;
        }

        /// <summary>
        /// Three cases. If the same non-null tree is passed and canDeselect is true, it is
        /// deselected. If a different tree or null is passed, the old tree is deselected and its
        /// icon rebuilt, then the new one is selected and rebuilt. If the same tree is passed with
        /// canDeselect false, or null is passed when nothing is selected, only the HUD refresh
        /// happens.
        /// </summary>
        private void SelectTree(IFruitTreeActor newSelection, bool canDeselect = true)
        {
            bool newSelectionReferencesSelectedTree = object.ReferenceEquals(newSelection, selectedTree);

            if (selectedTree != null && newSelectionReferencesSelectedTree && canDeselect)
            {
                if (selectedTree != null)
                {
                    selectedTree.SetSelection(false);
                    selectedTree = null;

                    // selectedTree is already null here, so this hides the skip panel.
                    OnTreeSelectionChanged(selectedTree);
                }
            }
            else if (!newSelectionReferencesSelectedTree)
            {
                if (selectedTree != null)
                {
                    selectedTree.SetSelection(false);
                    IFruitTreeActor prevSelection = selectedTree;
                    // The field is cleared before UpdateTreeUI so the old tree's rebuilt icon is
                    // no longer in front.
                    selectedTree = null;
                    UpdateTreeUI(prevSelection);
                }

                if (newSelection != null)
                {
                    newSelection.SetSelection(true);
                    // The field is set before UpdateTreeUI so the new tree's icon comes out in
                    // front.
                    selectedTree = newSelection;
                    UpdateTreeUI(newSelection);
                }

                OnTreeSelectionChanged(selectedTree);
            }

            gui.hud.RequestUpdateHUD();
        }

        /// <summary>
        /// Branches on the field selectedTree, not on the argument; every caller passes the field
        /// itself.
        /// </summary>
        void OnTreeSelectionChanged(IFruitTreeActor actor)
        {
            if (selectedTree != null)
            {
                UpdateSkipPanel(actor);
            }
            else
            {
                gui.hud.skipPanel.Hide();
            }
        }

        /// <summary>
        /// The panel shows only while the tree is below its maximum fruit and its next regeneration
        /// ends after now. It binds the tree's FruitTreeLogic as the item to skip and closes itself
        /// once this actor is no longer selected. If the logic has no entry for the tree id, the
        /// panel is left as it was.
        /// </summary>
        void UpdateSkipPanel(IFruitTreeActor actor)
        {
            if (actor.numFruits < actor.maxFruits && actor.regenEndNextTime > DateTime.UtcNow)
            {
                FruitTreeLogic treeLogic;
                if (!logic.FruitTrees.TryGetValue(actor.id, out treeLogic))
                    return;

                gui.hud.skipPanel.Display(treeLogic, false, () => !IsTreeSelected(actor), null, Loc.Get("idGrowingFruit"));
            }
            else
            {
                gui.hud.skipPanel.Hide();
            }
        }

        /// <summary>
        /// Builds the tree's overhead icon from its state. An unlocked tree with fruit gets a count
        /// icon that collects on click, and one without fruit gets none. A locked tree that can be
        /// unlocked gets the unlock icon; any other locked tree gets none. A new icon holder is
        /// made on every call and marked front when this tree is selected.
        /// </summary>
        void UpdateTreeUI(IFruitTreeActor actor)
        {
            if (actor.unlocked)
            {
                if (actor.numFruits > 0)
                {
                    OverheadIconInstanceHolder<SingleActionIcon> treeIcon = new OverheadIconInstanceHolder<SingleActionIcon>(fruitTreeOverheadIconPrefab);
                    treeIcon.instance.labelText = actor.numFruits.ToString();
                    treeIcon.instance.iconSprite = actor.fruitTypeSprite;
                    treeIcon.instance.onClick.AddListener(() =>
                    {
                        int addedCount = logic.CollectFruitsFromTree(actor.id);
                        // A collect that adds zero or fewer fruits is reported as a full storage.
                        if (addedCount <= 0)
                            playerProfileInteractionProvider.WarnStorageIsFull();
                    });
                    treeIcon.icon.FrontIcon = IsTreeSelected(actor);

                    ActorPositionWorldPositionProvider<string> worldPositionProvider = new ActorPositionWorldPositionProvider<string>(actor, unlockedFruitTreeOverheadUIShift, false);
                    treeIcon.icon.worldPositionProvider = worldPositionProvider;

                    actor.SetOverheadUIIcon(treeIcon, true);
                }
                else
                {
                    actor.RemoveOverheadUIIcon();
                }
            }
            else if (actor.canUnlock)
            {
                OverheadIconInstanceHolder<SingleActionIcon> treeIcon = new OverheadIconInstanceHolder<SingleActionIcon>(fruitTreeOverheadIconPrefab);
                treeIcon.instance.labelText = string.Empty;
                treeIcon.instance.iconSprite = fruitTreeUnlockAvailableIcon;
                treeIcon.instance.onClick.AddListener(() =>
                {
                    OnUnlockTreeClick(actor);
                });
                treeIcon.icon.FrontIcon = IsTreeSelected(actor);

                ActorPositionWorldPositionProvider<string> worldPositionProvider = new ActorPositionWorldPositionProvider<string>(actor, lockedFruitTreeOverheadUIShift, false);
                treeIcon.icon.worldPositionProvider = worldPositionProvider;

                actor.SetOverheadUIIcon(treeIcon, true);
            }
            else
            {
                actor.RemoveOverheadUIIcon();
            }
        }

        /// <summary>
        /// Selects the tree if it is not selected already; this path never toggles it off. It then
        /// opens a purchase confirm for the unlock cost.
        /// </summary>
        void OnUnlockTreeClick(IFruitTreeActor actor)
        {
            if (!object.ReferenceEquals(selectedTree, actor))
            {
                SelectTree(actor);
            }

            gui.confirmWnd.OnBuyConfirm(actor.unlockCost, Loc.Get("JuiceBarUnlockFruitTreeHeader", Loc.Get(string.Format("JuiceBarFruitTree_{0}", actor.id))),
                                        Loc.Get("JuiceBarUnlockFruitTreeAvailableMessage"), actor.fruitTypeSprite);
            gui.confirmWnd.OnConfirm = () =>
                                       {
                                           // On success the tree is deselected and selected again,
                                           // so UpdateTreeUI rebuilds its icon in the unlocked
                                           // state. On failure it stays deselected.
                                           SelectTree(null);

                                           if (logic.TryUnlockTree(actor.id))
                                           {
                                               SelectTree(actor);
                                           }
                                           else
                                           {
                                               ItemPrice costShortage = playerProfileInteractionProvider.GetShortageCost(actor.unlockCost.ToItemPrice());
                                               if (costShortage != null)
                                               {
                                                   // When the shortage is coins only, the extra bucks
                                                   // come from converting the missing coins. Otherwise
                                                   // the storage's bucks price for the whole unlock
                                                   // cost is used. The shop button opens the bank on
                                                   // Coins or FitBucks to match.
                                                   gui.confirmWithBucks.OnNeedResources(shortage: costShortage,
                                                                                         extraBucks: !costShortage.IsCoinsOnly() ? playerProfileInteractionProvider.storage.GetExtraBucksPrice(actor.unlockCost.ToItemPrice()).value : CurrencyExchange.CoinsToFitBucks(costShortage.Coins().Amount));
                                                   gui.confirmWithBucks.OnOpenShop = () =>
                                                                                     {
                                                                                         if (costShortage.IsCoinsOnly())
                                                                                         {
                                                                                             WindowWithOptionsRequest.Dispatch(new Bank(),
                                                                                                                               new BankWindowOptions { Currency = CurrencyType.Coins });
                                                                                         }
                                                                                         else
                                                                                         {
                                                                                             WindowWithOptionsRequest.Dispatch(new Bank(),
                                                                                                                               new BankWindowOptions { Currency = CurrencyType.FitBucks });
                                                                                         }
                                                                                         Analytics.DetailedGameEvent("Bank Open", "From", "PresentationJuiceBar:UnlockFruitTree");
                                                                                     };
                                                   gui.confirmWithBucks.OnConfirm = () =>
                                                                                    {
                                                                                        // The forced unlock is tried again; if it still
                                                                                        // fails, the bank opens on FitBucks.
                                                                                        if (logic.TryUnlockTree(actor.id, force: true))
                                                                                        {
                                                                                            SelectTree(actor);
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            WindowWithOptionsRequest.Dispatch(new Bank(), new BankWindowOptions { Currency = CurrencyType.FitBucks });
                                                                                            Analytics.DetailedGameEvent("Bank Open", "From", "PresentationJuiceBar:UnlockFruitTree");
                                                                                        }
                                                                                    };
                                               }
                                           }
                                       };
        }

        /// <summary>
        /// Resumes at the end of the frame, after that frame's other event handlers, and then asks
        /// the logic to make currentRecipe. The window is refreshed only on success, and
        /// currentRecipe is cleared in both cases.
        /// </summary>
        IEnumerator MakeJuice()
        {
            yield return new WaitForEndOfFrame();

            if (logic.Make(currentRecipe))
            {
                UpdateMakeJuice();
            }
            currentRecipe = null;
        }

        bool IsTreeSelected(IFruitTreeActor actor)
        {
            return object.ReferenceEquals(actor, selectedTree);
        }

        /// <summary>
        /// Ignored while the camera is moving on its own.
        /// </summary>
        void OnButtonJuiceBarClick()
        {
            if (CameraController.instance.IsAutoMoving)
                return;

            juiceBarRoomView.StartTransitionToRoom();
        }

        /// <summary>
        /// The claim animation plays only when the logic accepts the claim.
        /// </summary>
        void OnClaimOrder(int index)
        {
            if (logic.ClaimOrder(index))
            {
                gui.makeJuice.OnClaimJuice(index);
            }
        }

        /// <summary>
        /// The skip button pays the order's skip price; a full skip claims it.
        /// </summary>
        async void OnSkipOrder(int index)
        {
            // The order is read by index when the skip starts. Any result other than Skipped
            // leaves the window unchanged.
            if (await logic.Orders[index].TrySkipAsync() == SkipResult.Skipped)
            {
                gui.makeJuice.OnClaimJuice(index);
            }
        }

        void OnAddToOrder()
        {
            // Refreshes the window's storage info after the logic adds juice to an order.
            gui.makeJuice.UpdateStorageInfo();
        }

        /// <summary>
        /// Opens the storage window once the camera is back, then removes itself from the unstash
        /// event.
        /// </summary>
        void OnCameraUnstash()
        {
            WindowRequestSignal.Dispatch(new View.UI.WindowTypes.Storage());
            CameraController.instance.onTransformUnstashComplete -= OnCameraUnstash;
        }
    }
}
