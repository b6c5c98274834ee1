using GalraLio.MyGym.View.CameraHelpers;
using GalraLio.MyGym.View.UI.WindowTypes;
using MyGym.Tests.Start;
using Xunit;

namespace MyGym.Tests.Meta
{
    internal static class Settling
    {
        /// <summary>
        /// Runs until the start's last steps are over (the offer, the tutorial's window, the camera's
        /// flight to the mailbox and the news, each closed by the player): no window open and no
        /// camera flight for a second.
        /// </summary>
        public static void Settle(this StartedGame game)
        {
            int quiet = 0;
            Assert.True(game.RunUntil(() =>
            {
                quiet = game.Gui.windows.GetCurrentType() is NoWindow && !CameraController.instance.IsAutoMoving ? quiet + 1 : 0;
                return quiet >= 30;
            }), "The start did not settle.");
        }
    }
}
