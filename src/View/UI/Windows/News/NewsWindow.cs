using System;
using GalraLio.MyGym.Core.Strange.Commands.Game;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Providers;
using GalraLio.MyGym.Network.Messages;
using GalraLio.MyGym.View.News;
using GalraLio.MyGym.View.UI.Windows.General;
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.Windows.News {
    /// <summary>
    /// Window that shows the news list; the news can arrive with the options or be loaded by the
    /// view model itself.
    /// </summary>
    public class NewsWindow : Window<NewsWindowViewModel, NewsWindowOptions> {
        public override WindowType Type => new WindowTypes.NewsWindowType();

        protected override NewsWindowOptions DefaultOptions => new NewsWindowOptions();

        /// <summary>
        /// Options without a list leave loading to the view model's Start, which fetches from the
        /// provider.
        /// </summary>
        protected override void ParseOptions(NewsWindowOptions options) {
            if (options.allNews == null)
                return;
            
            ViewModel.UpdateNews(options.allNews);
        }
    }
}
