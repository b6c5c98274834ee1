using System;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Core.Network;
using System.Reflection;
using BridgeBinder;
using GalraLio.MyGym.Addons.Xmas.Santa;
using GalraLio.MyGym.Core.Strange;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Rooms;
using GalraLio.MyGym.Logic.Storables.Views;
using GalraLio.MyGym.Presentation.Openers;
using GalraLio.MyGym.View.CameraHelpers;
using GalraLio.MyGym.View.Inputs;
using GalraLio.MyGym.View.News;
using GalraLio.MyGym.View.PrefabResources;
using GalraLio.MyGym.View.Rewards;
using GalraLio.MyGym.View.Rooms;
using GalraLio.MyGym.View.Rooms.BlockGridRoom;
using GalraLio.MyGym.View.Rooms.FixedSizeRoom;
using GalraLio.MyGym.View.Rooms.LinearExpandRoom;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.GlobalView;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.View.Juice;
using GalraLio.MyGym.View.UI.HUD;
using GalraLio.MyGym.View.UI.HUD.Elements;
using GalraLio.MyGym.View.UI.HUD.Elements.Buttons;
using GalraLio.MyGym.View.UI.OverheadUI.Components.Juice;
using GalraLio.MyGym.View.UI.HUD.ExerciseSelector;
using GalraLio.MyGym.View.UI.Juice;
using GalraLio.MyGym.View.UI.HUD.PersonPanel;
using GalraLio.MyGym.View.UI.HUD.Skip;
using GalraLio.MyGym.View.UI.OverheadUI;
using GalraLio.MyGym.View.UI.Trainers;
using GalraLio.MyGym.View.UI.WindowTypes;
using GalraLio.MyGym.View.WheelOfFortune;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static MyGym.Host.Scenes.SceneKit;

namespace MyGym.Host.Scenes
{
    /// <summary>
    /// The main scene ("City1", loaded additively by StartMainSceneLoading): GameModeRoot, the
    /// parent of every view, holding the overhead canvas, the camera, the input, the GUI root with
    /// its views and HUD, the rooms, the city objects and the presenter spawner. What the editor
    /// would fill is completed at the end (SceneKit.Complete).
    /// </summary>
    public static class City1Scene
    {
        public const string Name = "City1";

        public static void Build()
        {
            Prefabs.RegisterShopModels();
            var root = new GameObject("GameModeRoot");
            root.AddComponent<GameModeRoot>();

            // Before anything that makes an overhead icon.
            var overhead = Child(root, "OverheadUIManager", typeof(RectTransform), typeof(Canvas));
            overhead.AddComponent<OverheadUIManager>();
            BuildJuicerOrderIcon(overhead);

            BuildCamera(root);

            Child(root, "EventSystem", typeof(EventSystem));
            Child(root, "DragController").AddComponent<DragController>();

            BuildGui(root);
            // The parent of the windows shown on the global UI (the legal windows...).
            Child(Child(root, "Global UI"), "Windows", typeof(RectTransform));
            Rooms.Build(root);
            BuildCity(root);

            Child(root, "Active Scenarios");
            var spawner = Child(root, "PresenterSpawner").AddComponent<PresenterSpawner>();
            Set(spawner, "mainGamePrefab", Prefabs.MainPresenters());
            Set(spawner, "demoLevelPrefab", Prefabs.DemoPresenters());

            SceneKit.Complete(root);
            // The two cells of each exercise's stats grid in the exercise selector.
            foreach (var grid in root.GetComponentsInChildren<StatsGrid>(true))
            {
                Set(grid, "cells", new[] { 1, 2 }.Select(i => Placeholders.Fill(Ui(grid.gameObject, "Cell" + i).AddComponent<StatsGridItem>())).ToArray());
            }

            // A juice recipe's picture is what the player drags onto the order slots.
            foreach (var recipe in root.GetComponentsInChildren<JuiceRecipeItemView>(true))
            {
                recipe.imgObj.AddComponent<JuiceDragHandler>();
            }

            // A row of the trainers list holds its four client slots (TrainerClientSlot_0..3).
            foreach (var list in root.GetComponentsInChildren<TrainersViewList>(true))
            {
                for (int i = 0; i < 4; i++)
                {
                    var slot = SubView(list.itemPrefab, "TrainerClientSlot_" + i);
                    slot.AddComponent<TrainerClientInfoView>();
                    SceneKit.Complete(slot);
                }
            }
        }

        /// <summary>
        /// "_GUIRoot": one child per view property of GUIRoot (it finds them by reflection), and the
        /// HUD with the children HUD.Awake looks up.
        /// </summary>
        private static void BuildGui(GameObject root)
        {
            var gui = Child(root, "_GUIRoot", typeof(RectTransform), typeof(Canvas));
            var views = typeof(GUIRoot).GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Select(p => p.PropertyType)
                .Where(t => !t.IsAbstract && (t.IsSubclassOf(typeof(UIGenericMonoBehaviour)) || t.IsSubclassOf(typeof(UIGenericMonoBehaviourView))))
                .Distinct();
            foreach (var type in views)
            {
                if (type == typeof(HUD))
                {
                    BuildHud(gui);
                    continue;
                }

                var view = Ui(gui, type.Name, typeof(UIGenericView));
                view.SetActive(false);
                // A window's view model sits beside it (Window<T>.Awake takes it with GetComponent).
                var viewModel = Prefabs.ViewModelType(type);
                if (viewModel != null) view.AddComponent(viewModel);
                var component = view.AddComponent(type);
                if (component is LevelUpView levelUp) levelUp.itemPrefab = Prefabs.LevelUpItem();
                if (component is WheelOfFortuneView wheel) WheelGraph.Build(wheel);
                if (component is DbgView)
                {
                    // Each notification panel of the debug view: a slider and the text showing its value.
                    foreach (var notification in new[] { "dailyQuest", "equipAssembly", "visitorFininshExercise", "resourceCooldownFinish", "laneQuestCooldownFinish", "laneQuestPrepareFinish", "sportsmanFinishExercise", "dailyActive" })
                    {
                        var panel = Item(view, "notificationPanel_" + notification + "Notification");
                        Ui(panel, "Slider", typeof(Slider));
                        Ui(panel, "DenominatorValue", typeof(Text));
                    }
                }
                if (component is BuyWithResourcesView)
                {
                    // Its headers, one shown at a time (IsolateHeader), with the texts their callers fill.
                    foreach (var header in new Dictionary<string, string[]>
                    {
                        ["expandStorage"] = new[] { "from", "to", "diff", "description" },
                        ["expandGym"] = new[] { "newSize", "newStyle", "expandNewGymSize", "expandStyleReward" },
                        ["expandSportsmenLimit"] = new[] { "newSize", "sportsmansDescription" }
                    })
                    {
                        var part = SubView(view, header.Key);
                        foreach (var text in header.Value) Item(part, text, typeof(Text));
                    }
                }

                if (component is SportsmenAgencyView agency)
                {
                    agency.tabsGenericAliases = Tabs(view, "tabSell", "tabBuy");
                    // The sell slots and the offers, each in the part of the view its tab shows.
                    Set(agency, "sellSlots", Ui(SubView(view, "sell"), "sellSlots").AddComponent<SportAgencySellSlotsList>());
                    Set(agency, "buySlots", Ui(SubView(view, "buy"), "buySlots").AddComponent<SportAgencyBuySlotsList>());
                }
            }

            gui.AddComponent<GUIRoot>();
        }

        /// <summary>A part of a view it shows alone (IsolateSubView), found by its alias.</summary>
        private static GameObject SubView(GameObject view, string alias)
        {
            var part = Ui(view, alias);
            part.AddComponent<UIGenericView>().alias = alias;
            return part;
        }

        private static Component Element(GameObject panel, string name, Type type)
        {
            var component = Ui(panel, name, typeof(Image), typeof(Button)).AddComponent(type);
            Set(component, "gameModes", type == typeof(GymOwnerHudElement) ? GameMode.DemoLevel : type == typeof(BackHudButton) ? GameMode.MainGame | GameMode.DemoLevel : GameMode.MainGame);
            Set(component, "hudModes", HUDMode.None | HUDMode.Club | HUDMode.SportClub | HUDMode.JuiceBar | HUDMode.Editing | HUDMode.Customize);
            return component;
        }

        /// <summary>A view's tabs: toggles of one group, the first one on.</summary>
        private static string[] Tabs(GameObject view, params string[] aliases)
        {
            var group = view.AddComponent<ToggleGroup>();
            foreach (var alias in aliases)
            {
                var toggle = Item(view, alias, typeof(Toggle)).GetComponent<Toggle>();
                toggle.group = group;
                toggle.isOn = alias == aliases[0];
            }

            return aliases;
        }

        private static void BuildHud(GameObject gui)
        {
            var hud = Ui(gui, "HUD");
            Ui(Ui(hud, "BotRight"), "BtnBack", typeof(Button));
            var person = Ui(hud, "PersonPanel", typeof(UIGenericView), typeof(HUDPersonPanel));
            // The visitor card shows up to three quest tasks.
            var visitor = Ui(person, "visitorPanel").AddComponent<HUDVisitorPanel>();
            Set(visitor, "taskViews", new[] { 1, 2, 3 }.Select(i => Ui(visitor.gameObject, "Task" + i).AddComponent<HUDVisitorTask>()).ToArray());
            Set(person.GetComponent<HUDPersonPanel>(), "visitorPanel", visitor);
            // The trainer card shows four client slots, as a row of the trainers list does.
            var trainer = Ui(person, "trainerPanel").AddComponent<HUDTrainerPanel>();
            Set(trainer, "clientViews", new[] { 1, 2, 3, 4 }.Select(i => Ui(trainer.gameObject, "Client" + i).AddComponent<TrainerClientInfoView>()).ToArray());
            Set(person.GetComponent<HUDPersonPanel>(), "trainerPanel", trainer);
            Ui(hud, "SportsmenPanel", typeof(UIGenericView), typeof(SportsmanPanel));
            Ui(hud, "ExerciseSelectorPanel", typeof(UIGenericView), typeof(ExerciseSelectorPanel));
            Ui(hud, "SkipPanel", typeof(UIGenericView), typeof(SkipPanel));
            foreach (var name in new[] { "FocusPointLeftMiddle", "FocusPointLeft025", "FocusPointRightMiddle", "FocusPointRight025" })
            {
                Ui(hud, name);
            }

            foreach (var alias in new[] { "imgModalBkg", "imgModalBkgTutorial", "imgModalBkgConfirm" })
            {
                Item(hud, alias, typeof(Image), typeof(EventTrigger)).SetActive(false);
            }

            Item(hud, "sportsmenCout", typeof(Text));

            // Its elements (buttons, counters), shown in every HUD mode: the owner of a visited gym
            // in the demo mode, the back button in both, the others in the main game.
            var elements = typeof(HudElement).Assembly.GetTypes().Where(t => typeof(HudElement).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters);
            var panel = Ui(hud, "Elements", typeof(GridLayoutGroup));
            foreach (var type in elements.Where(t => t != typeof(SimpleHudWindowOpener) && t != typeof(CurrencyHudButton)))
            {
                Element(panel, type.Name, type);
            }

            // The money buttons, each opening the bank on its currency.
            foreach (var currency in new[] { CurrencyType.Coins, CurrencyType.FitBucks })
            {
                Set(Element(panel, currency + "Button", typeof(CurrencyHudButton)), "currency", currency);
            }

            // A plain window opener for each window the game asks the HUD for that has no button of its own.
            foreach (var window in new[] { typeof(Settings), typeof(Style), typeof(SportsmansList), typeof(SportLaneQuest) })
            {
                Set(Element(panel, window.Name + "Opener", typeof(SimpleHudWindowOpener)), "windowType", window.FullName);
            }

            // The card of a visited gym's owner, with its likes, hidden until the HUD shows it in a visited gym.
            var owner = panel.transform.Find(nameof(GymOwnerHudElement)).gameObject;
            Ui(owner, "LikesPanel").AddComponent<LikesPanelViewModel>();
            owner.SetActive(false);

            // The internet indicator: an icon for each failed network status.
            var internet = Ui(hud, "InternetChecker", typeof(Image));
            internet.AddComponent<InternetCheckerView>().networkStatusIcons = ((GenericNetworkStatus[])Enum.GetValues(typeof(GenericNetworkStatus)))
                .Where(status => status != GenericNetworkStatus.OK)
                .Select(status => new GenericNetworkStatusIcon { status = status, icon = Resources.Load<Sprite>("UI/Icons/Network/" + status) })
                .ToArray();

            hud.AddComponent<UIGenericView>();
            hud.AddComponent<HUD>();
        }

        /// <summary>
        /// The main camera with its controller (the zoom curves as the editor sets them), the
        /// raycaster that finds what a finger presses, and the global view switcher.
        /// </summary>
        private static void BuildCamera(GameObject root)
        {
            var pivot = Child(root, "CameraSetup");
            pivot.transform.position = new Vector3(-0.9f, 0f, -0.9f);
            pivot.transform.eulerAngles = new Vector3(0f, 45f, 0f);
            var camera = Child(pivot, "Main Camera", typeof(Camera), typeof(PhysicsRaycaster));
            camera.tag = "MainCamera";
            var controller = camera.AddComponent<CameraController>();
            Set(controller, "cameraSetupTransform", pivot.transform);
            controller.cameraMove = new CameraController.CameraMove { twistThreshold = 10f, pinchThreshold = 10f, moveMultiplier = 1f, smoothness = 10f, moveThreshold = 5f };
            controller.cameraZoom = new CameraController.CameraZoom
            {
                zoomMultiplier = 1f,
                zoomDistanceCurve = new AnimationCurve(new Keyframe(0f, 30f), new Keyframe(1f, 8f)),
                zoomRotationCurve = new AnimationCurve(new Keyframe(0f, 50f), new Keyframe(1f, 35f))
            };
            controller.cameraRotation = new CameraController.CameraRotation { rotationSpeed = 1f, rotationAngle = 45f };
            Set(controller, "currentZoomValue", 0.5f);
            Set(controller, "centrationRadius", 2f);
            Set(controller, "cameraMovementRadius", 20f);
            // The city's overview shows when the camera is zoomed out past 25 units.
            Set(camera.AddComponent<GlobalViewSwitcher>(), "distanceToEnableGlobalView", 25f);
        }

        /// <summary>The juicer's order icon on the overhead canvas: three juices, their copies for dragging, the order's reward.</summary>
        private static void BuildJuicerOrderIcon(GameObject overhead)
        {
            var icon = Ui(overhead, "JuicerOrderIcon");
            var items = new JuicerOrderIconItem[3];
            var copies = new JuicerOrderIconItem[3];
            var dragCopy = Ui(icon, "DragCopy");
            dragCopy.SetActive(false);
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = Ui(icon, "Item" + (i + 1)).AddComponent<JuicerOrderIconItem>();
                copies[i] = Ui(dragCopy, "Item" + (i + 1)).AddComponent<JuicerOrderIconItem>();
            }

            Ui(icon, "Reward").AddComponent<QuestRewardView>();
            var order = icon.AddComponent<JuicerOrderIcon>();
            Set(order, "orderItems", items);
            Set(order, "orderItemsCopy", copies);
            Set(order, "dragCopy", dragCopy);
        }

        /// <summary>The reward view: its popup (an element with the reward's icon and amount) and explosion.</summary>
        private static void BuildVisualRewarder(GameObject city)
        {
            var popUp = Engine.CreatePrefab("RewardsPopUp", root =>
            {
                root.AddComponent<RectTransform>();
                Ui(root, "Element", typeof(Image), typeof(Text));
                Set(root.AddComponent<RewardsPopUp>(), "element", root.transform.Find("Element").gameObject);
            });
            var rewarder = Child(city, "VisualRewarder").AddComponent<VisualRewarderView>();
            Set(rewarder, "popUpPrefab", popUp.GetComponent<RewardsPopUp>());
            Set(rewarder, "explosionPrefab", Engine.CreatePrefab("RewardExplosion", null));
        }

        /// <summary>
        /// The anchors of the zones' signs in the city's overview (the global view), one per zone,
        /// each with the sign it shows: an overhead icon with an icon entry for every zone.
        /// </summary>
        private static void BuildZoneSigns(GameObject city)
        {
            var zones = (GameZone[])Enum.GetValues(typeof(GameZone));
            var sign = Engine.CreatePrefab("ZoneSign", root =>
            {
                root.AddComponent<RectTransform>();
                root.AddComponent<Image>();
                root.AddComponent<OverheadUIIcon>();
                root.AddComponent<ZoneSignViewModel>();
                Set(root.AddComponent<ZoneSign>(), "icons", zones.Select(zone => new ZoneIcon { Zone = zone }).ToList());
                SceneKit.Complete(root);
            });
            foreach (var zone in zones)
            {
                var anchor = Child(city, zone + "Sign").AddComponent<ZoneSignAnchor>();
                Set(anchor, "signPrefab", sign.GetComponent<ZoneSign>());
                Set(anchor, "gameZone", zone);
            }
        }

        /// <summary>The objects of the city around the gym.</summary>
        private static void BuildCity(GameObject root)
        {
            var city = Child(root, "City");

            var mailbox = Child(city, "Mailbox");
            Child(mailbox, "OverheadPos");
            mailbox.AddComponent<Animator>();
            mailbox.AddComponent<MailboxCityObject>();
            mailbox.AddComponent<EventTrigger>();
            mailbox.AddComponent<NewsOpener>();

            var storage = Child(city, "Storage");
            Child(storage, "icon_attachment");
            storage.AddComponent<StorageCityObject>();
            storage.AddComponent<EventTrigger>();
            storage.AddComponent<StorageOpener>();

            var agency = Child(city, "SportAgency");
            agency.tag = SportAgencyOpener.sportAgencyTag;
            Child(agency, "icon_attachment");
            agency.AddComponent<EventTrigger>();
            agency.AddComponent<SportAgencyOpener>();

            var wheel = Child(city, "WheelOfFortune");
            wheel.AddComponent<WheelOfFortuneView3d>();
            wheel.AddComponent<EventTrigger>();
            wheel.AddComponent<WheelOfFortuneOpener>();

            Child(city, "Hq", typeof(EventTrigger)).AddComponent<HqOpener>();
            Child(city, "ComingSoon", typeof(EventTrigger)).AddComponent<ComingSoonOpener>();

            BuildVisualRewarder(city);
            BuildZoneSigns(city);
            XmasTree.Build(city);
            Child(city, "Santa").AddComponent<SantaView>();
        }
    }
}
