/*
 * View model for the unpacking window. It tracks gifts left against the total and grants one
 * reward per opened box. The window sets GiftCount and GiftsLeft, then calls OnWindowOpening.
 * After that, OpenBox runs once for each box opened. Each injected dependency's setter skips
 * unchanged values before notifying.
 */
using JetBrains.Annotations;
using GalraLio.MyGym.Addons.Xmas.Logic;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.Addons.Xmas.UI.Windows
{
    [UnityWeld.Binding.Binding]
    public class ChristmasGiftWindowViewModel : WindowViewModel
    {
        private IRewarder rewarder;
        private IXmasLogic xmasLogic;
        private int giftCount;
        private int giftsLeft;
        private IAnalytics _analytics;
        private IPlayerProfileManager _playerProfile;

        [Inject]
        public IRewarder Rewarder
        {
            get { return rewarder; }
            set
            {
                if (Equals(rewarder, value))
                {
                    return;
                }

                rewarder = value;
                OnPropertyChanged(nameof(Rewarder));
            }
        }

        [Inject]
        public IXmasLogic XmasLogic
        {
            get { return xmasLogic; }
            set
            {
                if (Equals(xmasLogic, value))
                {
                    return;
                }

                xmasLogic = value;
                OnPropertyChanged(nameof(XmasLogic));
            }
        }

        [UnityWeld.Binding.Binding]
        public int GiftCount
        {
            get { return giftCount; }
            set
            {
                if (giftCount == value)
                {
                    return;
                }

                giftCount = value;
                // GiftsCounter is derived from this value, so its binding is refreshed too.
                OnPropertyChanged(nameof(GiftsCounter));
                OnPropertyChanged(nameof(GiftCount));
            }
        }

        [UnityWeld.Binding.Binding]
        public int GiftsLeft
        {
            get { return giftsLeft; }
            set
            {
                if (giftsLeft == value)
                {
                    return;
                }

                giftsLeft = value;
                // GiftsCounter is derived from this value, so its binding is refreshed too.
                OnPropertyChanged(nameof(GiftsCounter));
                OnPropertyChanged(nameof(GiftsLeft));
            }
        }

        [UnityWeld.Binding.Binding]
        public string GiftsCounter
        {
            // For example, 7 left of 10 reads "7/10".
            get { return $"{GiftsLeft}/{GiftCount}"; }
        }

        [Inject]
        public IAnalytics Analytics
        {
            get { return _analytics; }
            set
            {
                if (Equals(_analytics, value))
                {
                    return;
                }

                _analytics = value;
                OnPropertyChanged(nameof(Analytics));
            }
        }

        [Inject]
        public IPlayerProfileManager PlayerProfile
        {
            get { return _playerProfile; }
            set
            {
                if (Equals(_playerProfile, value))
                {
                    return;
                }

                _playerProfile = value;
                OnPropertyChanged(nameof(PlayerProfile));
            }
        }

        [UsedImplicitly]
        public void OpenBox()
        {
            // The reward is granted on every call, even when GiftsLeft is already zero. Only the
            // decrement below is clamped, so the counter never goes negative.
            XmasLogic.GiveGiftReward();
            if (GiftsLeft > 0)
            {
                GiftsLeft--;
            }
        }

        public void OnWindowOpening()
        {
            // The event is sent only when there are gifts to open. It records the player's level
            // and the gift total.
            if (GiftCount > 0)
            {
                Analytics.GameEvent(
                    "ChristmasOpenGifts",
                    new GameEventParam("Level", PlayerProfile.level),
                    new GameEventParam("GiftsAmount", GiftCount)
                );
            }
        }
    }
}
