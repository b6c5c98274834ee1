using System;
using GalraLio.MyGym.Data.RemoteConfiguration;
using strange.extensions.command.impl;
using UnityEngine;

namespace GalraLio.MyGym.Core.Strange.Commands.Startup
{
    /// <summary>
    /// Waits for the fetches started by InitConfigsFetchingCommand, activates what they fetched and
    /// fills every configurable (DataTables first) from it: a remote value where there is one that
    /// reads, the shipped copy otherwise. A failed remote fetch only leaves the shipped copy.
    /// </summary>
    public class ApplyFetchedConfigsCommand : Command
    {
        [Inject(FetcherOrigin.Firebase)]
        public IConfigFetcher RemoteFetcher { get; set; }

        [Inject(FetcherOrigin.Resources)]
        public IConfigFetcher LocalFetcher { get; set; }

        [Inject]
        public ConfigTypeFiller ConfigTypeFiller { get; set; }

        [Inject]
        public IConfigurableProvider ConfigurableProvider { get; set; }

        public override async void Execute()
        {
            Retain();

            try
            {
                await RemoteFetcher.Fetch();
                RemoteFetcher.Activate();
            }
            catch (Exception e)
            {
                Debug.LogWarning("Remote configs were not fetched, the shipped ones apply: " + e.Message);
            }

            try
            {
                await LocalFetcher.Fetch();
                LocalFetcher.Activate();

                foreach (object configurable in ConfigurableProvider.Configurables)
                {
                    ConfigTypeFiller.Fill(configurable);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Fail();
                return;
            }

            Release();
        }
    }
}
