using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.Trainers;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using Xunit;

namespace MyGym.Tests.UI
{
    // The window manager that GUIRoot builds registers each window view by its window type; a
    // request for a type shows that window (the HUD goes into window mode), and hiding the window
    // returns to no window.
    [Collection(UiSceneCollection.Name)]
    public class WindowTests
    {
        [Fact]
        public void A_window_asked_for_by_its_type_opens_and_closing_it_returns_to_no_window()
        {
            var scene = new UiScene();
            var trainers = scene.AddView<TrainersView>("Trainers");
            scene.Wake();

            // What GUIRoot.Start does, with the manager's [Inject] properties set as the context would.
            var windows = new WindowManager(new GameObject("OverheadCanvas").AddComponent<Canvas>(), scene.Hud, scene.Gui, null, null)
            {
                Analytics = new AnalyticsManager { Game = scene.Game },
                WindowPrefabProvider = new WindowPrefabProvider()
            };
            windows.AddWindow(trainers.Type, trainers);
            windows.InitialShow();

            windows.ShowWindowById(new Trainers());

            Assert.True(trainers.gameObject.activeSelf);
            Assert.IsType<Trainers>(windows.GetCurrentType());
            Assert.True(scene.Hud.wndMode);

            trainers.Hide();

            Assert.False(trainers.gameObject.activeSelf);
            Assert.IsType<NoWindow>(windows.GetCurrentType());
            Assert.False(scene.Hud.wndMode);
        }
    }
}
