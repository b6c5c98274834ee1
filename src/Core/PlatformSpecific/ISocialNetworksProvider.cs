using System.Collections.Generic;
using GalraLio.MyGym.Core.Social.Networks;

namespace GalraLio.MyGym.Core.PlatformSpecific
{
    /// <summary>
    /// The social networks this platform offers.
    /// </summary>
    public interface ISocialNetworksProvider
    {
        List<SocialNetwork> Networks { get; }
    }
}
