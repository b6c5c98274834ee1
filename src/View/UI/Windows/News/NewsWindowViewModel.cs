using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GalraLio.MyGym.Core.Strange.Commands.Game;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic;
using GalraLio.MyGym.Logic.Providers;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.Network.Messages;
using GalraLio.MyGym.View.Actions;
using GalraLio.MyGym.View.UI.Windows.General;
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.Windows.News {
    [Binding]
    public class NewsWindowViewModel : WindowViewModel {
        private bool isLoading;
        private float scrollPosition = 0;
        private NewsUpdated newsUpdatedSignal;
        private ObservableList<NewsViewModel> allNews = new ObservableList<NewsViewModel>();
        [SerializeField] Sprite defaultIcon;
        private bool newsChosen;
        private NewsViewModel _currentNews;
        private int _toggleGroupIndex;
        private bool _needUpdate = true;
        private bool _errorHappened = false;

        [Binding]
        public bool IsLoading {
            get { return isLoading; }
            set {
                if (isLoading == value)
                    return;
                isLoading = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public float ScrollPosition {
            get => scrollPosition;
            set {
                if (scrollPosition == value) return;
                scrollPosition = value;
                OnPropertyChanged();
            }
        }

        [Inject]
        public INewsProvider NewsProvider { get; set; }

        [Inject]
        public NewsUpdated NewsUpdated {
            get => newsUpdatedSignal;
            set {
                if (Equals(newsUpdatedSignal, value)) return;
                newsUpdatedSignal = value;
                OnPropertyChanged();
            }
        }

        [Inject]
        public IRewarder Rewarder { get; set; }

        [Binding]
        public ObservableList<NewsViewModel> AllNews {
            get => allNews;
            set {
                if (Equals(allNews, value)) return;
                allNews = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public bool NewsChosen {
            get => newsChosen;
            set {
                if (newsChosen == value) return;
                newsChosen = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public NewsViewModel CurrentNews {
            get {
                return _currentNews;
            }
            set {
                if (Equals(_currentNews, value)) return;
                _currentNews = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public int ToggleGroupIndex {
            get => _toggleGroupIndex;
            set {
                if (_toggleGroupIndex == value) return;
                _toggleGroupIndex = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public bool ErrorHappened {
            get => _errorHappened;
            set {
                if (_errorHappened == value) return;
                _errorHappened = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Applies loaded news. A null list is treated as a failed load and shows the error state
        /// while keeping the previous items.
        /// </summary>
        public void UpdateNews(List<NewsEntry> data) {
            IsLoading = false;
            // Prevents Start from loading again once news were supplied through the window
            // options.
            _needUpdate = false;
            if (data == null) {
                ErrorHappened = true;
                return;
            }
            ErrorHappened = false;
            // Entries without a picture get the default icon before the item view models read
            // Picture. This runs before the null filter below, so a null entry in the list would
            // throw here.
            data.Where(x => x.Picture == null).ToList().ForEach(x => x.OverrideIcon(defaultIcon));
            AllNews = new ObservableList<NewsViewModel>(data.Where(entry => entry != null).Select(x => NewsViewModel.FromEntry(x, Rewarder)));
            // The first item is selected by default; with an empty list nothing is selected and
            // NewsChosen is false.
            CurrentNews = AllNews.FirstOrDefault();
            NewsChosen = AllNews != null && AllNews.Any();

            var toggleGroup = GetComponentInChildren<ToggleGroupWithEvents>();
            if (toggleGroup == null)
                return;
            // Resets the toggle group to its first toggle, which matches the first item selected
            // above.
            toggleGroup.ReInitialize(1);
        }

        /// <summary>
        /// The toggle index starts at 1, so index 1 maps to the first item; an index of 0 would be
        /// out of range.
        /// </summary>
        [Binding]
        public void LoadNewsContent() {
            CurrentNews = AllNews[ToggleGroupIndex - 1];
        }

        /// <summary>
        /// The IsLoading guard keeps a second call from starting another load while one is in
        /// progress.
        /// </summary>
        async void Load() {
            if (IsLoading)
                return;

            IsLoading = true;
            var allNews = NewsProvider.GetNews();
            UpdateNews(allNews);
        }

        /// <summary>
        /// Loads only when no news came in through the options since the last time the window was
        /// disabled.
        /// </summary>
        protected override void Start() {
            if (_needUpdate) {
                Load();
            }
            base.Start();
        }
        /// <summary>
        /// Clearing the selection and setting the update flag make the next opening start fresh;
        /// the dispatched signal tells listeners the news may have changed, for example items
        /// marked as read or claimed.
        /// </summary>
        protected override void OnDisable() {
            NewsChosen = false;
            NewsUpdated.Dispatch();
            _needUpdate = true;
            base.OnDisable();
        }
    }
}
