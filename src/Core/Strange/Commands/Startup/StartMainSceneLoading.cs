/*
 * Switches to the loading state and loads the City1 scene additively, feeding its progress to the
 * splash progress bar until Unity reports the operation done.
 */
using System.Threading.Tasks;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.View.UI;
using UnityEngine.SceneManagement;

namespace GalraLio.MyGym.Core.Strange.Commands.Startup
{
    public class StartMainSceneLoading : strange.extensions.command.impl.Command
    {
        [Inject]
        public ISplash Splash { get; set; }

        [Inject]
        public SwitchGameState SwitchGameState { get; set; }

        [Inject]
        public PerformingLoadingStep PerformingLoadingStep { get; set; }

        public async override void Execute()
        {
            PerformingLoadingStep.Dispatch(LoadingStep.LoadingScene);
            SwitchGameState.Dispatch(GameState.Loading);

            Splash.UpdateProgress(0f);
            Splash.ShowProgress(true);

            // Additive mode keeps the current scene loaded alongside City1.
            var operation = SceneManager.LoadSceneAsync("City1", LoadSceneMode.Additive);
            // Polls every 100 ms; the command is not retained, so this loop keeps running after
            // Execute returns at the first await.
            while (!operation.isDone)
            {
                Splash.UpdateProgress(operation.progress);
                await Task.Delay(100); // not to invoke this callback 60 times per second
            }
        }
    }
}
