using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.Advertisements;
using GalraLio.MyGym.Core.Loader;
using GalraLio.MyGym.Core.Strange;
using GalraLio.MyGym.Data.Localization;
using GalraLio.MyGym.View;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.Base;
using UnityEngine;
using UnityEngine.UI;
using static MyGym.Host.Scenes.SceneKit;

namespace MyGym.Host.Scenes
{
    /// <summary>
    /// The loader scene ("_Loader", the first scene of the build): AppRoot with the app context and
    /// what the start-up commands look up: the initial texts, the overlay dialogs, the splash, the
    /// objects tagged SecondaryInit (switched on during the start), the sound and, when the host moves
    /// the clock, the DateTimeProvider.
    /// </summary>
    public static class LoaderScene
    {
        public const string Name = "_Loader";
        public const string SecondaryInitTag = "SecondaryInit";
        public const string SplashName = "Splash";

        /// <summary>
        /// Hours the game's clock is moved ahead by the scene's optional DateTimeProvider (a debug
        /// object of the game: time-based features without waiting); 0 leaves it out.
        /// </summary>
        public static float ClockOffsetHours { get; set; }

        public static void Build()
        {
            var appRoot = new GameObject("AppRoot");
            appRoot.AddComponent<AppRoot>();
            // The loader scene's Strange views sit under the app root.
            Child(appRoot, "UnityEventsListener").AddComponent<UnityEventsListener>();
            // Views at the scene's root are injected by the app context, the first one.
            SecondaryInit("Advertisements").AddComponent<Advertisements>();
            SecondaryInit("AnalyticsCore").AddComponent<AnalyticsCore>();

            new GameObject("InitialLocalizationDataProvider").AddComponent<InitialLocalizationDataProvider>();
            if (ClockOffsetHours != 0f) Set(new GameObject("DateTimeProvider").AddComponent<DateTimeProvider>(), "offsetHours", ClockOffsetHours);
            BuildOverlay();
            BuildSplash();

            var music = SecondaryInit("Music");
            music.AddComponent<AudioSource>();
            music.AddComponent<Music>().tracks = new[] { Resources.Load<AudioClip>("Music/track") };
            SecondaryInit("LeanTweenSetup").AddComponent<LeanTweenSetup>();

            var sound = new GameObject("Sound");
            Placeholders.Fill(sound.AddComponent<Sound>());
        }

        private static GameObject SecondaryInit(string name)
        {
            var gameObject = new GameObject(name);
            gameObject.tag = SecondaryInitTag;
            gameObject.SetActive(false);
            return gameObject;
        }

        /// <summary>The overlay with the save-conflict and the confirm dialogs, both hidden.</summary>
        private static void BuildOverlay()
        {
            var overlay = new GameObject("OverlayUi", typeof(RectTransform), typeof(Canvas)).AddComponent<OverlayUi>();

            var conflict = Ui(overlay.gameObject, "SaveConflictView");
            conflict.SetActive(false);
            foreach (var alias in new[] { "txtHeader", "txtDescription", "txtCloudLevel", "txtCloudExperience", "txtCloudSaveTime", "txtDeviceLevel", "txtDeviceExperience", "txtDeviceSaveTime" })
            {
                Item(conflict, alias, typeof(Text));
            }

            Item(conflict, "btnUseCloud", typeof(Button));
            Item(conflict, "btnUseDevice", typeof(Button));
            Item(conflict, "progressCloud", typeof(Slider));
            Item(conflict, "progressDevice", typeof(Slider));
            conflict.AddComponent<UIGenericView>();
            overlay.saveConflict = conflict.AddComponent<SaveConflictView>();
            overlay.saveConflict.newerColor = Color.green;

            var confirm = Ui(overlay.gameObject, "ModalConfirmWindow");
            confirm.SetActive(false);
            foreach (var alias in new[] { "header", "description", "btnConfirmText", "btnCancelText" })
            {
                Item(confirm, alias, typeof(Text));
            }

            Item(confirm, "btnConfirm", typeof(Button));
            Item(confirm, "btnCancel", typeof(Button));
            Item(confirm, "icon", typeof(Image));
            confirm.AddComponent<UIGenericView>();
            overlay.modalConfirmWindow = confirm.AddComponent<ModalConfirmWindow>();
        }

        /// <summary>The splash that SplashWithTips finds: a progress slider with its text, and a tip.</summary>
        private static void BuildSplash()
        {
            var splash = new GameObject(SplashName, typeof(RectTransform), typeof(Canvas));
            var progress = Ui(splash, "Progress", typeof(Slider));
            Ui(progress, "ProgressText", typeof(Text));
            Ui(splash, "Tip", typeof(Text));
        }
    }
}
