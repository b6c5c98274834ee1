using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.Network.Messages;
using UnityEngine;
using UnityEngine.UI;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.Windows.News {
    /// <summary>
    /// View model for one news item, bound through UnityWeld; each setter raises PropertyChanged
    /// only when the value actually changes, so bound views are not refreshed needlessly.
    /// </summary>
    [Binding]
    public class NewsViewModel : INotifyPropertyChanged {
        private string message;
        private bool isAcquired;
        private Sprite newsImage;
        private ItemPriceViewModel currenciesRewards;
        private IRewarder rewarder;
        private NewsEntry entry;
        private ObservableList<IconWithAmountViewModel> currencies = new ObservableList<IconWithAmountViewModel>();

        [Binding]
        public string Message {
            get { return message; }
            set {
                if (string.Equals(message, value, StringComparison.Ordinal))
                    return;
                message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        /// <summary>
        /// Reads the stored entry, so it throws if the view model was not built through FromEntry.
        /// </summary>
        [Binding]
        public bool HasCurrencyReward => entry.CurrenciesReward.Any();

        [Binding]
        public ObservableList<IconWithAmountViewModel> Currencies {
            get { return currencies; }
            set {
                if (Equals(currencies, value))
                    return;
                currencies = value;
                OnPropertyChanged(nameof(Currencies));
            }
        }

        [Binding]
        public bool IsAcquired {
            get { return isAcquired; }
            set {
                if (isAcquired == value)
                    return;
                isAcquired = value;
                OnPropertyChanged(nameof(IsAcquired));
            }
        }

        [Binding]
        public Sprite NewsImage {
            get { return newsImage; }
            set {
                if (Equals(newsImage, value)) return;
                newsImage = value;
                OnPropertyChanged(nameof(NewsImage));
            }
        }

        [Binding]
        public ItemPriceViewModel CurrenciesRewards {
            get { return currenciesRewards; }
            set {
                if (Equals(currenciesRewards, value)) return;
                currenciesRewards = value;
                OnPropertyChanged(nameof(CurrenciesRewards));
            }
        }

        /// <summary>
        /// Not bound to the view; it holds the rewarder passed in by the window so GetReward can
        /// hand out currencies.
        /// </summary>
        IRewarder Rewarder {
            get => rewarder;
            set {
                if (Equals(rewarder, value)) return;
                rewarder = value;
                OnPropertyChanged(nameof(Rewarder));
            }
        }

        /// <summary>
        /// Rewards can be claimed once: the acquired flag is checked first and set before rewards
        /// are given, so a repeated click while rewards are being granted gives nothing twice.
        /// </summary>
        [Binding]
        public void GetReward() {
            if (IsAcquired)
                return;

            MarkAsAcquired();

            if (HasCurrencyReward) {
                // Each currency in the entry becomes its own reward option; all of them go to the
                // rewarder in one call.
                Rewarder.GiveRewards(entry.CurrenciesReward.Select(x => new RewardOptions { Reward = new Logic.Rewards.Types.CurrencyReward(x, null, false)}).ToList());
            }
        }

        /// <summary>
        /// Builds the item from a network entry. The text uses the current language and falls back
        /// to English; if neither exists, Message stays null.
        /// </summary>
        public static NewsViewModel FromEntry(NewsEntry news, IRewarder rewarder) {
            var result = new NewsViewModel
            {
                Message = news.Message.Find(x => x.Language == Loc.instance.currentLanguageInfo.languageId)?.Message ?? news.Message.Find(x => x.Language == "English")?.Message,
                CurrenciesRewards = news.CurrenciesReward.Any() ? new ItemPriceViewModel(news.CurrenciesReward) : ItemPriceViewModel.Default,
                NewsImage = news.Picture,
                IsAcquired = news.IsAcquired,
                entry = news,
                Rewarder = rewarder
            };

            return result;
        }

        /// <summary>
        /// Marks the underlying entry as well as this view model, so the state survives after the
        /// view model is rebuilt from the same entry.
        /// </summary>
        private void MarkAsAcquired() {
            entry.MarkAsAcquired();
            IsAcquired = true;
        }

        #region INotifyPropertyChanged Members

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName) {
            var eventHandler = this.PropertyChanged;
            eventHandler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
