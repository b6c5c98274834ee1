using GalraLio.MyGym.Core.Strange.Entities;

namespace GalraLio.MyGym.Core.Network.Core
{
    /// <summary>
    /// The network settings, read from Resources/Settings/NetworkCoreSettings.
    /// </summary>
    public class NetworkSettings : InspectorSettings<NetworkCoreSettings>
    {
        /// <summary>
        /// The boot request goes to the boot host plus bootHostURLPath.
        /// </summary>
        protected override void OnLoaded()
        {
            Data.BootRequestUri = Data.bootHostURLPath.TrimStart('/');
        }
    }
}
