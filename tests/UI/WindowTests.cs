using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.View.UI.WindowTypes;
using MyGym.Tests.Start;
using UnityEngine.UI;
using Xunit;

namespace MyGym.Tests.UI
{
    // The window manager that GUIRoot builds registers each window view by its window type; a
    // request for a type shows that window (the HUD goes into window mode), and the window's close
    // button returns to no window.
    [Collection(EngineCollection.Name)]
    public class WindowTests
    {
        [Fact]
        public void A_window_asked_for_by_its_type_opens_and_closing_it_returns_to_no_window()
        {
            using (var game = new StartedGame(level: 5))
            {
                var trainers = game.Gui.trainers;

                game.Get<WindowRequestSignal>().Dispatch(new Trainers());

                Assert.True(trainers.gameObject.activeSelf);
                Assert.IsType<Trainers>(game.Gui.windows.GetCurrentType());
                Assert.True(game.Gui.hud.wndMode);

                trainers.genericView.GetComponent<Button>("btnClose").onClick.Invoke();

                Assert.False(trainers.gameObject.activeSelf);
                Assert.IsType<NoWindow>(game.Gui.windows.GetCurrentType());
                Assert.False(game.Gui.hud.wndMode);
            }
        }
    }
}
