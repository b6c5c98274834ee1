using GalraLio.MyGym.Data.PlayerProfile;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.PlayerProfile.Facade;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Logic.Trainers.Facade;
using GalraLio.MyGym.View.UI.HUD;
using GalraLio.MyGym.View.UI.HUD.Elements.Buttons;
using Xunit;

namespace MyGym.Tests.UI
{
    // The HUD shows a feature's button only once the feature is open: the trainers button appears
    // from the level of the first trainer unlock (level 4 in the shipped TrainersUnlocks).
    [Collection(UiSceneCollection.Name)]
    public class HudTests
    {
        [Theory]
        [InlineData(3, false)]
        [InlineData(4, true)]
        public void The_trainers_button_shows_only_once_trainers_are_unlocked(int playerLevel, bool shown)
        {
            var scene = new UiScene();
            var button = scene.AddHudElement<TrainersHudButton>("TrainersButton");
            UiScene.SetEditorField(button, "hudModes", HUDMode.Club);
            UiScene.SetEditorField(button, "gameModes", GameMode.MainGame);
            scene.Wake();

            var profile = new LogicPlayerProfileGame();
            ((IPersistent<ProfileSaveModel>) profile).Deserialize(new ProfileSaveModel
            {
                data = new PlayerProfileData { level = playerLevel }
            });
            scene.Gui.PlayerProfile = profile;
            button.Trainers = new LogicTrainers { PlayerProfile = profile };

            scene.Hud.ShowAll();

            Assert.Equal(shown, button.gameObject.activeSelf);
        }
    }
}
