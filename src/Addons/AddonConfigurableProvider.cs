using System.Collections.Generic;
using GalraLio.MyGym.Data.RemoteConfiguration;

namespace GalraLio.MyGym.Addons
{
    /// <summary>
    /// The game's configurables followed by an add-on's config object, so the fetched configs fill
    /// the add-on's config too.
    /// </summary>
    public class AddonConfigurableProvider : IConfigurableProvider
    {
        private readonly IConfigurableProvider gameConfigurables;
        private readonly object addonConfig;

        public AddonConfigurableProvider(IConfigurableProvider gameConfigurables, object addonConfig)
        {
            this.gameConfigurables = gameConfigurables;
            this.addonConfig = addonConfig;
        }

        public IEnumerable<object> Configurables
        {
            get
            {
                foreach (var configurable in gameConfigurables.Configurables)
                    yield return configurable;

                yield return addonConfig;
            }
        }
    }
}
