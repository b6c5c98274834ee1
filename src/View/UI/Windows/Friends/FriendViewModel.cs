/*
 * Binds one friend-list entry to the UI. Setup stores the player, which raises change notices for
 * the values read from it, then loads the avatar sprite asynchronously through the injected
 * loader. The sprite is published only if the entry was not disposed meanwhile and a sprite came
 * back. Visit dispatches the injected gym-switch signal with the player. Unfollow only raises
 * UnfollowRequested, so the owner decides what to remove. The injected properties must be set
 * before Setup, Visit or Unfollow run, because those methods use them directly.
 */
using System;
using System.ComponentModel;
using GalraLio.MyGym.Core.Network.Friends;
using GalraLio.MyGym.Core.Social;
using GalraLio.MyGym.Core.Strange.Signals;
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.Windows.Friends
{
    [Binding]
    public class FriendViewModel : INotifyPropertyChanged
    {
        private AvatarLoader avatarLoader;

        [Inject]
        public AvatarLoader AvatarLoader
        {
            get { return avatarLoader; }
            set
            {
                if (Equals(avatarLoader, value))
                    return;
                avatarLoader = value;
                OnPropertyChanged(nameof(AvatarLoader));
            }
        }

        private SwitchToAnotherGym switchToAnotherGym;

        [Inject]
        public SwitchToAnotherGym SwitchToAnotherGym
        {
            get { return switchToAnotherGym; }
            set
            {
                if (Equals(switchToAnotherGym, value))
                    return;
                switchToAnotherGym = value;
                OnPropertyChanged(nameof(SwitchToAnotherGym));
            }
        }
        
        /// <summary>
        /// Name, NeedHelp, Level and CanBeUnfollowed have no backing fields and read Player on each
        /// access, so Player must be assigned by Setup before bindings read them.
        /// </summary>
        [Binding]
        public string Name => Player.Name;

        [Binding]
        public bool NeedHelp => Player.NeedHelp;

        [Binding]
        public int Level => Player.Level;

        private bool hasAvatar;
        [Binding]
        public bool HasAvatar
        {
            get { return hasAvatar; }
            private set
            {
                if (hasAvatar == value)
                    return;
                hasAvatar = value;
                OnPropertyChanged(nameof(HasAvatar));
            }
        }

        private Sprite avatar;
        [Binding]
        public Sprite Avatar
        {
            get { return avatar; }
            private set
            {
                if (Equals(avatar, value))
                    return;
                avatar = value;
                OnPropertyChanged(nameof(Avatar));
            }
        }

        [Binding]
        public bool CanBeUnfollowed => Player.Type == PlayerType.Followee;

        private Player player;

        public Player Player
        {
            get { return player; }
            private set
            {
                if (Equals(player, value))
                    return;
                player = value;
                // The derived bindings store nothing themselves, so this setter raises their
                // notices. Without them the UI would keep showing the previous player's name,
                // level and flags.
                OnPropertyChanged(nameof(Name));
                OnPropertyChanged(nameof(NeedHelp));
                OnPropertyChanged(nameof(Level));
                OnPropertyChanged(nameof(CanBeUnfollowed));
                OnPropertyChanged(nameof(Player));
            }
        }


        /// <summary>
        /// It starts as an empty lambda, so Invoke in Unfollow works when nothing has subscribed.
        /// </summary>
        public event Action<FriendViewModel> UnfollowRequested = a => { };

        private bool disposed;
        /// <summary>
        /// The owner sets this flag from outside. Setup checks it after the await so that a sprite
        /// arriving after the entry is finished gets dropped.
        /// </summary>
        public bool Disposed
        {
            get { return disposed; }
            set
            {
                if (disposed == value)
                    return;
                disposed = value;
                OnPropertyChanged(nameof(Disposed));
            }
        }

        /// <summary>
        /// Because the method is async void, callers cannot await it. Player is set synchronously,
        /// before the avatar load begins.
        /// </summary>
        public async void Setup(Player player)
        {
            this.Player = player;
            var avatarSprite = await AvatarLoader.RefreshAvatarFor(player);
            // When the entry is disposed or no sprite is returned, Avatar and HasAvatar keep their
            // previous values.
            if (Disposed || avatarSprite == null)
            {
                return;
            }
            Avatar = avatarSprite;
            // Avatar is assigned first, so a binding that reacts to HasAvatar becoming true
            // already finds the sprite set.
            HasAvatar = true;
        }

        [Binding]
        public void Visit()
        {
            SwitchToAnotherGym.Dispatch(Player);
        }

        [Binding]
        public void Unfollow()
        {
            UnfollowRequested.Invoke(this);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The delegate is copied to a local so that a handler unsubscribing between the null check
        /// and Invoke cannot leave a null to call.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
