using System.Collections.Generic;
using GalraLio.MyGym.Network.Messages;

namespace GalraLio.MyGym.Logic.Providers
{
    /// <summary>
    /// The in-game news: the public ones from the config and the personal messages received.
    /// </summary>
    public interface INewsProvider
    {
        bool HasUnreadMessages { get; }

        List<NewsEntry> GetNews();

        void Register(NewsMessage personalMessage);
    }
}
