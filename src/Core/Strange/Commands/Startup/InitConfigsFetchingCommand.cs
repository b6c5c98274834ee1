using GalraLio.MyGym.Data.RemoteConfiguration;
using strange.extensions.command.impl;

namespace GalraLio.MyGym.Core.Strange.Commands.Startup
{
    /// <summary>
    /// Starts fetching the remote configs and loading the shipped copy; the startup goes on while
    /// they load, and ApplyFetchedConfigsCommand waits for them.
    /// </summary>
    public class InitConfigsFetchingCommand : Command
    {
        [Inject(FetcherOrigin.Firebase)]
        public IConfigFetcher RemoteFetcher { get; set; }

        [Inject(FetcherOrigin.Resources)]
        public IConfigFetcher LocalFetcher { get; set; }

        public override void Execute()
        {
            RemoteFetcher.Fetch();
            LocalFetcher.Fetch();
        }
    }
}
