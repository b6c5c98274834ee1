/*
 * Debug command that wipes the player's account. It signs out of every social service, clears
 * PlayerPrefs and, if asked, deletes the account on the server. It then deletes the persistent
 * data and temporary cache folders and dispatches the quit signal with false.
 */
using System.IO;
using System.Threading.Tasks;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Network.Requests;
using GalraLio.MyGym.Core.Social;
using GalraLio.MyGym.Core.Strange.Signals;
using UnityEngine;

namespace GalraLio.MyGym.Core.Strange.Commands.Dbg
{
    public class ResetAccountCommand : DebugCommand
    {
        [Inject] public bool DeleteFromServer { get; set; }
        [Inject] public QuitFromApp QuitFromApp { get; set; }
        [Inject] public ISocialManager SocialManager { get; set; }
        [Inject] public IServerApi ServerApi { get; set; }

        protected override async void DebugAction()
        {
            SocialManager.SignOutEveryWhere();
            PlayerPrefs.DeleteAll();
            // The server call is awaited before any folder is deleted. If it throws, the folder
            // deletion and the quit dispatch do not run.
            await TryToRemoveAccountFromSevrver();
            new DirectoryInfo(Application.persistentDataPath).Delete(true);
            new DirectoryInfo(Application.temporaryCachePath).Delete(true);
            QuitFromApp.Dispatch(false);
        }

        private async Task TryToRemoveAccountFromSevrver()
        {
            // When DeleteFromServer is false, the server account is left in place and the method
            // finishes at once.
            if (!DeleteFromServer)
                return;

            await ServerApi.DeleteAccount();
        }
    }
}
