using System.Collections.Generic;
using GalraLio.MyGym.Network.Messages;
using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.View.UI.Windows.News {
    /// <summary>
    /// Options for the news window; a null list means the window loads the news itself.
    /// </summary>
    public class NewsWindowOptions : IWindowOptions {
        public List<NewsEntry> allNews { get; set; }
    }
}
