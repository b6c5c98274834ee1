/*
 * Starts the injected in-app store by calling its Init once when this startup command runs.
 */
using strange.extensions.command.impl;
using GalraLio.MyGym.Core.IAP;
using GalraLio.MyGym.Core.Logging;

namespace GalraLio.MyGym.Core.Strange.Commands.Startup
{
    public class InitializeInAppStoreCommand : Command
    {
        [Inject]
        public IIapStore IapStore { get; set; }

        public override void Execute()
        {
            IapStore.Init();
        }
    }
}
