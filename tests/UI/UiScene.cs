using System;
using System.Reflection;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.RemoteConfiguration;
using GalraLio.MyGym.DataProcessing.CSV;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.View;
using GalraLio.MyGym.View.CameraHelpers;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.HUD;
using GalraLio.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MyGym.Tests.UI
{
    // The part of the City1 scene the UI rules run on: "_GUIRoot" with its GUIRoot, the HUD (with
    // the children HUD.Awake looks up) and the tooltip, the overhead canvas, the sound and the
    // camera, plus the shipped configs read the way ApplyFetchedConfigsCommand reads them. The
    // [Inject] properties are set by hand where the game context would set them.
    internal class UiScene
    {
        public GUIRoot Gui { get; private set; }
        public HUD Hud { get; private set; }
        public Game Game { get; } = new Game();

        private readonly GameObject root;
        private readonly GameObject hudObject;

        public UiScene()
        {
            Engine.Reset();
            LoadShippedConfigs();

            root = new GameObject("_GUIRoot");
            root.SetActive(false);

            hudObject = Child(root, "HUD");
            hudObject.AddComponent<UIGenericView>();
            Child(Child(hudObject, "BotRight"), "BtnBack").AddComponent<Button>();
            ModalBackground("imgModalBkg").AddComponent<EventTrigger>();
            ModalBackground("imgModalBkgTutorial").AddComponent<EventTrigger>();
            ModalBackground("imgModalBkgConfirm");
            hudObject.AddComponent<HUD>();

            Child(root, "Tooltip").AddComponent<TooltipView>();

            var overhead = new GameObject("OverheadUI");
            overhead.AddComponent<Canvas>();
            overhead.AddComponent<GalraLio.MyGym.View.UI.OverheadUI.OverheadUIManager>();
            new GameObject("Sound").AddComponent<Sound>();

            var camera = new GameObject("Camera");
            camera.SetActive(false);
            CameraController.instance = camera.AddComponent<CameraController>();
        }

        /// <summary>A view of the GUI root, built inactive so the root's Awake finds it.</summary>
        public T AddView<T>(string name) where T : Component
        {
            return Child(root, name).AddComponent<T>();
        }

        /// <summary>A HUD element, built inactive so the HUD's Awake collects it.</summary>
        public T AddHudElement<T>(string name) where T : Component
        {
            var element = Child(hudObject, name);
            element.AddComponent<Button>();
            return element.AddComponent<T>();
        }

        /// <summary>Wakes the GUI root and its children, as loading the scene does.</summary>
        public void Wake()
        {
            root.SetActive(true);
            Gui = root.GetComponent<GUIRoot>() ?? root.AddComponent<GUIRoot>();
            Hud = Gui.hud;
            Hud.Game = Game;
            Hud.GameStarted = new GameStarted();
            Gui.Game = Game;
        }

        /// <summary>Sets a field the editor fills in a prefab.</summary>
        public static void SetEditorField(object target, string field, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return;
                }
            }

            throw new MissingFieldException(target.GetType().Name, field);
        }

        private GameObject ModalBackground(string alias)
        {
            var background = Child(hudObject, alias);
            background.AddComponent<UIGenericViewItem>().alias = alias;
            return background;
        }

        private static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        private static void LoadShippedConfigs()
        {
            var shipped = new ConfigFetcher { ServiceWrapper = new ResourcesConfigWrapper() };
            shipped.Fetch().Wait();
            shipped.Activate();

            var filler = new ConfigTypeFiller
            {
                FillerFactory = new ConfigPropertyFillerFactory
                {
                    ConfigApplier = new BackedUpConfigApplier { Primary = shipped, Secondary = shipped },
                    Parser = new Parser()
                },
                PostProcessorsFactory = new PostProcessorsFactory()
            };

            Storable.StorablesFactory = new StorablesFactory();
            var currencies = new CurrencyFactory();
            CurrencyExt.CurrencyFactory = currencies;
            DataTables.instance.CurrencyFactory = currencies;
            filler.Fill(DataTables.instance);
        }
    }
}
