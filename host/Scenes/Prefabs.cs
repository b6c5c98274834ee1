using System;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Core.Legal.Views;
using GalraLio.MyGym.Core.Network.Friends;
using GalraLio.MyGym.Core.Social;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Scenarios.Tutorial;
using GalraLio.MyGym.Logic.Tutorial.CutScenes;
using GalraLio.MyGym.Presentation;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.Scripts.Logic.Scenarios.Tutorial.Actions;
using GalraLio.MyGym.Scripts.Logic.Scenarios.Tutorial.Actions.Cameras;
using GalraLio.MyGym.View.Actors;
using GalraLio.MyGym.View.Actors.Helpers;
using GalraLio.MyGym.View.NavigationHelpers;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.Components;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.View.UI.Windows.Friends;
using GalraLio.MyGym.View.UI.Windows.Customize;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.Shared.Views.UI;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using WindowTypes = GalraLio.MyGym.View.UI.WindowTypes;

namespace MyGym.Host.Scenes
{
    /// <summary>
    /// The prefab assets: the presenter sets PresenterSpawner instantiates, the character actors,
    /// and the prefabs the game loads from Resources (one per window type under "Windows").
    /// </summary>
    public static class Prefabs
    {
        /// <summary>Every presenter of the main mode, on one object (they find each other with GetComponent).</summary>
        public static GameObject MainPresenters()
        {
            return Engine.CreatePrefab("MainGamePresenters", root =>
            {
                foreach (var type in new[]
                {
                    typeof(RoomsPresenterGame), typeof(PresentationEquipmentManagerGame), typeof(PresentationPersonManager),
                    typeof(PresentationQuests), typeof(PresentationAdvertisements), typeof(PresentationPlayerProfileGame),
                    typeof(PresentationJuiceBarGame), typeof(PresentationNotifications), typeof(PresentationRankAchievements),
                    typeof(PresentationSportAgency), typeof(PresentationSportsmen), typeof(PresentationTrainers),
                    typeof(PresentationTutorial), typeof(PresentationWheelOfFortune), typeof(SportsmanTrainingPresenter),
                    typeof(SportLaneQuestPresenter), typeof(TooltipPresenter)
                })
                {
                    root.AddComponent(type);
                }

                SetActors(root);
                var equipment = root.GetComponent<PresentationEquipmentManagerGame>();
                equipment.equipmentPrefabs = EquipmentModels();
                // The raycaster's layers while equipment is edited and moved; the moved one goes onto
                // the layer rays pass through, so the finger's ray finds the floor under it.
                equipment.equipmentEditingRaycastMask = equipment.equipmentMovementRaycastMask = Physics.DefaultRaycastLayers;
                equipment.equipmentMovementLayerName = "Ignore Raycast";
                SceneKit.Set(root.GetComponent<PresentationNotifications>(), "notifications", Notifications());
                SceneKit.Set(root.GetComponent<PresentationJuiceBarGame>(), "juiceDrinks", JuiceDrinks());
                SceneKit.Complete(root);
            });
        }

        /// <summary>The drink a juicer's tray shows while he drinks: a blank model per juice of the recipes.</summary>
        private static JuiceBarDrinkPrefabs JuiceDrinks()
        {
            var drinks = ScriptableObject.CreateInstance<JuiceBarDrinkPrefabs>();
            drinks.array = DataTables.instance.juiceRecipes.Select(recipe => new JuiceBarDrinkPrefabs.JuiceDrinkPrefab
            {
                storable_id = recipe.id.Id,
                prefab = Engine.CreatePrefab("Drink_" + recipe.id.Id, root => root.AddComponent<MeshRenderer>())
            }).ToArray();
            return drinks;
        }

        /// <summary>
        /// The local notifications the game schedules (LogicNotifications), each under its own id,
        /// with sound; their texts are "Notification&lt;name&gt;Title/Message".
        /// </summary>
        private static PresentationNotifications.NotificationDescription[] Notifications()
        {
            return new[]
            {
                "VisitorsFinishedExercises", "EquipmentAssemblyComplete", "DailyQuest", "SportResourcesCooldownFinished",
                "SportsmenFinishedExercises", "LaneQuestCooldownFinished", "LaneQuestAlmostFinished", "UnlockedSportClub",
                "UnlockedSportClubRoom", "UnlockedJuiceBar", "JuiceBarAllOrdersComplete", "WheelOfFortuneAvailable", "DailyActive"
            }.Select(name => new PresentationNotifications.NotificationDescription { name = name, id = name, useSound = true, smallIcon = string.Empty, largeIcon = string.Empty, customSoundName = string.Empty }).ToArray();
        }

        /// <summary>The presenters of a visited gym (demo mode).</summary>
        public static GameObject DemoPresenters()
        {
            return Engine.CreatePrefab("DemoLevelPresenters", root =>
            {
                foreach (var type in new[]
                {
                    typeof(RoomsPresenterDemo), typeof(PresentationPlayerProfileDemo), typeof(PresentationJuiceBarDemo),
                    typeof(PresentationEquipmentManagerDemo), typeof(PresentationPersonManager)
                })
                {
                    root.AddComponent(type);
                }

                SetActors(root);
                root.GetComponent<PresentationEquipmentManagerDemo>().equipmentPrefabs = EquipmentModels();
                SceneKit.Complete(root);
            });
        }

        /// <summary>The decor hung on a wall (the decor shop's mirror and poster).</summary>
        private static readonly string[] WallMeshes = { "mirror", "poster" };

        /// <summary>
        /// A model per mesh the shop configs name (equipment, decor, sport equipment), named after
        /// it, with its equipment actor: a 2 x 2 footprint for equipment, 1 x 1 for decor; a wall
        /// decor hangs on a wall (one wall cell, backing onto the room's edge), off the floor.
        /// </summary>
        public static List<GameObject> EquipmentModels()
        {
            var models = new List<GameObject>();
            var meshes = DataTables.instance.shopEquip.Select(c => (c.Mesh, size: 2))
                .Concat(DataTables.instance.shopDecor.Select(c => (c.Mesh, size: 1)))
                .Concat(DataTables.instance.sportEquipment.Select(c => (c.Mesh, size: 2)));
            foreach (var (mesh, size) in meshes)
            {
                if (string.IsNullOrEmpty(mesh) || models.Any(m => m.name == mesh)) continue;
                models.Add(Engine.CreatePrefab(mesh, root =>
                {
                    var actor = EquipmentModel(root, size);
                    if (!WallMeshes.Contains(mesh)) return;
                    SceneKit.Set(actor, "isWallMounted", true);
                    SceneKit.Set(actor, "isOccupyingFloorSpace", false);
                    SceneKit.Set(actor, "wallFootprint", new RoomCoordinates(1, 1));
                }));
            }

            return models;
        }

        /// <summary>An equipment's model on the object: a box the pointer hits over its footprint, the actor with its footprint.</summary>
        public static EquipmentActor EquipmentModel(GameObject root, int size)
        {
            var box = root.AddComponent<BoxCollider>();
            box.center = new Vector3(0f, 0.1f, 0f);
            box.size = new Vector3(0.1f * size, 0.2f, 0.1f * size);
            root.AddComponent<MeshRenderer>();
            SceneKit.Child(root, "OverheadAnchor").transform.localPosition = new Vector3(0f, 2f, 0f);
            var actor = root.AddComponent<EquipmentActor>();
            SceneKit.Set(actor, "footprint", new RoomCoordinates(size, size));
            SceneKit.Set(actor, "overheadAnchor", root.transform.Find("OverheadAnchor"));
            return actor;
        }

        /// <summary>The prefabs the game loads from Resources.</summary>
        public static void Register()
        {
            RegisterWindows();
            RegisterCutScenes();
            RegisterTutorials();
        }

        /// <summary>
        /// The equipment models shown in the shop and the level-up window ("UI/EquipmentUI3dPrefabs/&lt;mesh&gt;"),
        /// once the shop configs are read.
        /// </summary>
        public static void RegisterShopModels()
        {
            foreach (var model in EquipmentModels())
            {
                Engine.RegisterPrefab("UI/EquipmentUI3dPrefabs/" + model.name, model);
            }
        }

        /// <summary>
        /// The cut scene the code plays by id ("NewTrainer", when a trainer is hired), under
        /// "Scenarios/CutScenes". Its animation does not play here: a stand-in clip ends it.
        /// </summary>
        private static void RegisterCutScenes()
        {
            var prefab = Engine.CreatePrefab(CutScene.NewTrainer, root =>
            {
                root.AddComponent<Animator>();
                SceneKit.Child(root, "Camera");
                root.AddComponent<CutScene>().id = CutScene.NewTrainer;
                root.AddComponent<CutSceneClip>();
            });
            Engine.RegisterPrefab("Scenarios/CutScenes/" + CutScene.NewTrainer, prefab);
        }

        /// <summary>
        /// The first tutorial of a new player (InitialTutorialSequence, wanted at level 1, first by
        /// priority), under "Scenarios/Tutorials". Its graph asset is not in the source: its FSM holds
        /// the game's own steps in order, each ending as its code ends it: Lina's welcome window, the
        /// camera's move to the club (ends when the camera arrives), and the step that completes the
        /// tutorial. The other tutorials are left out: their graphs' steps are not in the source, so
        /// one started would never end.
        /// </summary>
        private static void RegisterTutorials()
        {
            var prefab = Engine.CreatePrefab("Initial", root =>
            {
                root.AddComponent<InitialTutorialSequence>().priority = 10;
                root.AddComponent<PlayMakerFSM>().Fsm.Actions = new FsmStateAction[]
                {
                    new ShowFullLinaWindowStep { MessageLocId = "tutorial_welcome", IsWelcomeWindow = true, ShowCloseButton = true },
                    new MoveCameraToRoomStep { RoomType = RoomType.Club, FinishEvent = new FsmEvent("FINISHED") },
                    new CompleteTutorialStep()
                };
            });
            Engine.RegisterPrefab("Scenarios/Tutorials/Initial", prefab);
        }

        /// <summary>
        /// One prefab per concrete Window type, named after it, under "Windows/": the window and
        /// its view model on one object, as WindowPrefabProvider loads them.
        /// </summary>
        private static void RegisterWindows()
        {
            var windowTypes = typeof(Window).Assembly.GetTypes()
                .Where(t => typeof(Window).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters);
            foreach (var type in windowTypes)
            {
                var prefab = Engine.CreatePrefab(type.Name, root =>
                {
                    root.AddComponent<RectTransform>();
                    root.AddComponent<UIGenericView>();
                    var viewModel = ViewModelType(type);
                    if (viewModel != null) root.AddComponent(viewModel);
                    root.AddComponent(type);
                    if (type == typeof(HqWindow)) AddHqTiles(root);
                    if (type == typeof(GymCustomizeWindow)) AddPaintPool(root);
                    // The bank lays its packs out in a grid that it sizes to fit.
                    if (type == typeof(BankWindow)) SceneKit.Ui(root, "Packs", typeof(GridLayoutGroup));
                    if (type == typeof(TermsOfUseWindow) || type == typeof(SettingsWindow))
                    {
                        SceneKit.Ui(root, "LegalTextPopUp", typeof(CanvasGroup), typeof(LegalTextPopUpViewModel));
                        root.AddComponent<LegalTextBinding>();
                    }
                    // The settings' sign-in toggles, one per network (the toggle, its label and images filled below).
                    if (type == typeof(SettingsWindow))
                        foreach (var network in new[] { SocialNetworkType.Facebook, SocialNetworkType.GooglePlay })
                            SceneKit.Set(SceneKit.Ui(root, network.ToString(), typeof(SocialNetworkIndicator), typeof(SocialToggleBinding)).GetComponent<SocialNetworkIndicator>(), "socialNetworkType", network);
                    // The premade friend (the built-in demo gym, level 10), with her avatar (a blank).
                    if (type == typeof(FriendsWindow)) SceneKit.Set(root.GetComponent<FriendsWindowViewModel>(), "premadeCharacter", new PlayerDescriptor(10, "Lina", Gender.Female, Resources.Load<Sprite>("UI/Blank")));
                    SceneKit.Complete(root);
                });
                Engine.RegisterPrefab("Windows/" + type.Name, prefab);
            }
        }

        /// <summary>
        /// The customize window's list of finishes (its view model copies this hidden template for
        /// each mode): a scroll list whose content, the first child of its first child, holds one
        /// item wrapper with the draggable finish; the list clones the wrapper.
        /// </summary>
        private static void AddPaintPool(GameObject window)
        {
            var pool = SceneKit.Ui(window, "PaintPool", typeof(ScrollRect));
            var content = SceneKit.Ui(SceneKit.Ui(pool, "Viewport"), "Content");
            var wrapper = SceneKit.Ui(content, "Item", typeof(CanvasGroup)).AddComponent<DraggableItemWrapper>();
            wrapper.Content = content.GetComponent<RectTransform>();
            SceneKit.Ui(wrapper.gameObject, "Finish", typeof(Image), typeof(InteriorDraggable));
            var list = pool.AddComponent<PooledScrollRect>();
            SceneKit.Set(list, "wrappersCount", 5);
            SceneKit.Set(window.GetComponent<GymCustomizeViewModel>(), "poolPreset", list);
        }

        /// <summary>The HQ's tiles, one per window it opens (its view model looks up these three).</summary>
        private static void AddHqTiles(GameObject hq)
        {
            foreach (var window in new[] { typeof(WindowTypes.Trainers), typeof(WindowTypes.Leaderboard), typeof(WindowTypes.RankAchievements) })
            {
                SceneKit.Set(SceneKit.Ui(hq, window.Name).AddComponent<HqCategoryViewModel>(), "windowToOpen", window.FullName);
            }
        }

        internal static Type ViewModelType(Type window)
        {
            for (var t = window; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Window<>)) return t.GetGenericArguments()[0];
            }

            return null;
        }

        /// <summary>
        /// A cell of the level-up list: the coins with their text, the resource icon with its
        /// count, and the wall/floor preview it copies.
        /// </summary>
        public static GameObject LevelUpItem()
        {
            return Engine.CreatePrefab(nameof(LevelUpUnlockItem), root =>
            {
                root.AddComponent<RectTransform>();
                SceneKit.Ui(SceneKit.Ui(root, "Coins"), "CoinsTxt", typeof(Text));
                SceneKit.Ui(SceneKit.Ui(root, "Resources", typeof(Image)), "Count", typeof(Text));
                var item = root.AddComponent<LevelUpUnlockItem>();
                item.wallFloorItemPrefab = Engine.CreatePrefab("WallFloor", wallFloor =>
                {
                    wallFloor.AddComponent<RectTransform>();
                    wallFloor.AddComponent<ShopScrollViewItemWallFloor>();
                    SceneKit.Complete(wallFloor);
                });
                SceneKit.Complete(root);
            });
        }

        /// <summary>The persons presenter's character actors and portrait.</summary>
        private static void SetActors(GameObject presenters)
        {
            var persons = presenters.GetComponent<PresentationPersonManager>();
            SceneKit.Set(persons, "visitorPrefab", Character<CharacterVisitorActor>("Visitor"));
            SceneKit.Set(persons, "trainerPrefab", Character<CharacterTrainerActor>("Trainer"));
            SceneKit.Set(persons, "passerbyPrefab", Character<CharacterPasserbyActor>("Passerby"));
            SceneKit.Set(persons, "portraitPrefab", Engine.CreatePrefab("CharacterPortrait", root => root.AddComponent<CharacterPortrait>()).GetComponent<CharacterPortrait>());
        }

        private static T Character<T>(string name) where T : CharacterActor
        {
            return Engine.CreatePrefab(name, root =>
            {
                root.AddComponent<NavMeshAgent>();
                root.AddComponent<NavigationController>();
                root.AddComponent<T>();
                SceneKit.Child(root, "OverheadAnchor");
            }).GetComponent<T>();
        }
    }
}
