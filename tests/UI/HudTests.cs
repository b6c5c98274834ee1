using System.Collections.Generic;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.PlayerProfile.Facade;
using GalraLio.MyGym.View.UI.HUD.Elements.Buttons;
using MyGym.Tests.Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace MyGym.Tests.UI
{
    // The HUD shows a feature's button only once the feature is open: the trainers button appears
    // from the level of the first trainer unlock (level 4 in the shipped TrainersUnlocks).
    [Collection(EngineCollection.Name)]
    public class HudTests
    {
        [Fact]
        public void The_trainers_button_shows_only_once_trainers_are_unlocked()
        {
            using (var game = new StartedGame(level: 3))
            {
                var button = game.Gui.hud.Get<TrainersHudButton>();
                Assert.True(game.RunUntil(() => !button.gameObject.activeSelf));

                // The player reaches level 4 and closes its level-up window.
                var profile = (LogicPlayerProfileBase) game.Get<IPlayerProfileManager>();
                profile.AddExperience(profile.expLevels.GetPrevExpThreshold(4) - profile.experience);
                game.Gui.levelUp.btnContinue.onClick.Invoke();

                Assert.True(game.RunUntil(() => button.gameObject.activeSelf));
            }
        }

        // The achievements button opens the rank achievements window (its tasks listed with
        // their icons and texts), whose list lays its rows out again once they are filled, throwing
        // nothing.
        [Fact]
        public void The_achievements_button_opens_the_rank_achievements()
        {
            using (var game = new StartedGame(level: 5))
            {
                var thrown = new List<string>();
                Application.LogCallback logged = (message, stack, type) => { if (type == LogType.Exception) thrown.Add(message); };
                Application.logMessageReceived += logged;
                game.Gui.hud.Get<AchievementsHudButton>().GetComponent<Button>().onClick.Invoke();
                Assert.True(game.RunUntil(() => game.Gui.rankAchievements.isVisible));
                game.Host.Frame();
                Application.logMessageReceived -= logged;
                Assert.Empty(thrown);
                var row = game.Gui.rankAchievements.list.items[0].transform;
                Assert.Equal("Level up", row.Find("titleText").GetComponent<Text>().text);
                Assert.Equal("Reach level 3", row.Find("subTitleText").GetComponent<Text>().text);
            }
        }
    }
}
