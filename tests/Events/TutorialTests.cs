using System;
using System.IO;
using GalraLio.MyGym.Logic.Scenarios.Tutorial;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.Scripts.Logic.Scenarios.Tutorial.Actions;
using GalraLio.MyGym.View.UI.Windows.Tutorial;
using MyGym.Host;
using MyGym.Tests.Start;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace MyGym.Tests.Events
{
    // The tutorial a new player needs starts at the program's start (StartNeededTutorialsCommand
    // -> LogicTutorial -> ScenarioRunner) and its PlayMaker steps run one after another, each ending
    // when its own code ends it.
    [Collection(EngineCollection.Name)]
    public class TutorialTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "mygym-tutorial-" + Guid.NewGuid().ToString("N"));

        [Fact]
        public void A_new_players_first_tutorial_starts_at_the_start_and_runs_its_steps_in_order_to_its_end()
        {
            var host = GameHost.Start(folder);
            Assert.True(host.Play(() => host.InGame && host.Get<LogicTutorial>().IsAnyTutorialRunning, StartedGame.Timeout));
            var tutorial = host.Get<LogicTutorial>();
            var steps = GameObject.Find("Active Scenarios").GetComponentInChildren<PlayMakerFSM>().Fsm;
            Assert.True(tutorial.IsTutorialRunning<InitialTutorialSequence>());

            // Its steps run in order, each once its code ends it: Lina's welcome opens, the camera goes
            // to the club, and the last step completes the tutorial, which the save keeps.
            var saved = File.GetLastWriteTimeUtc(host.SavePath);
            Assert.True(host.Play(() => steps.ActiveAction is CompleteTutorialStep, StartedGame.Timeout));
            Assert.True(host.Play(() => Object.FindObjectOfType<FullLinaViewModel>()?.IsWelcomeWindow == true, StartedGame.Timeout));
            Assert.StartsWith("Hi, I'm Lina!", Object.FindObjectOfType<FullLinaViewModel>().Message);
            Assert.False(tutorial.IsAnyTutorialRunning);
            Assert.True(tutorial.IsTutorialFinished<InitialTutorialSequence>());
            Assert.True(host.Play(() => File.GetLastWriteTimeUtc(host.SavePath) > saved, StartedGame.Timeout));

            host = GameHost.Start(folder);
            Assert.True(host.Play(() => host.SplashRemoved, StartedGame.Timeout));
            int frames = host.Frames;
            host.Play(() => host.Frames >= frames + 5, StartedGame.Timeout);
            Assert.False(host.Get<LogicTutorial>().IsAnyTutorialRunning);
        }

        public void Dispose()
        {
            GameHost.Quit();
            try
            {
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
