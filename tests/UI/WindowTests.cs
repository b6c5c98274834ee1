using System.Linq;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.View.Rooms;
using GalraLio.MyGym.View.UI.UnlockWindow;
using GalraLio.MyGym.View.UI.Windows.Dialogs;
using GalraLio.MyGym.View.UI.WindowTypes;
using MyGym.Tests.Start;
using UnityEngine;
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

        // A dialog over a prefab window (the unlock window, left open under it), then a second
        // dialog asked for: the second dialog is shown, not handed to the unlock window.
        [Fact]
        public void A_second_dialog_asked_for_over_a_dialog_on_the_unlock_window_is_shown()
        {
            using (var game = new StartedGame(level: 8))
            {
                ((RoomView) game.Get<IRoomManager>().GetView(RoomType.SportClub)).StartExpand();
                Assert.True(game.RunUntil(() => Object.FindObjectOfType<UnlockWindowViewModel>()?.Title != null));
                var dialogs = game.Get<IModalDialog>();
                dialogs.AskUser(new DialogRequest { Header = "First", Message = "", ConfirmText = "Ok" });
                Assert.True(game.RunUntil(() => Object.FindObjectsOfType<ModalDialogViewModel>().Any(d => d.Header == "First")));

                dialogs.AskUser(new DialogRequest { Header = "Second", Message = "", ConfirmText = "Ok" });

                Assert.True(game.RunUntil(() => Object.FindObjectsOfType<ModalDialogViewModel>().Any(d => d.Header == "Second" && d.gameObject.activeInHierarchy)));
                Assert.IsType<GalraLio.MyGym.View.UI.WindowTypes.ModalDialog>(game.Gui.windows.GetCurrentType());
            }
        }
    }
}
