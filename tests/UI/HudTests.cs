using GalraLio.MyGym.View.UI.HUD.Elements.Buttons;
using MyGym.Tests.Start;
using Xunit;

namespace MyGym.Tests.UI
{
    // The HUD shows a feature's button only once the feature is open: the trainers button appears
    // from the level of the first trainer unlock (level 4 in the shipped TrainersUnlocks).
    [Collection(EngineCollection.Name)]
    public class HudTests
    {
        [Theory]
        [InlineData(3, false)]
        [InlineData(4, true)]
        public void The_trainers_button_shows_only_once_trainers_are_unlocked(int playerLevel, bool shown)
        {
            using (var game = new StartedGame(playerLevel))
            {
                var button = game.Gui.hud.Get<TrainersHudButton>();

                Assert.True(game.RunUntil(() => button.gameObject.activeSelf == shown));
            }
        }
    }
}
