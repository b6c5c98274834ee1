/*
 * Backs a data-bound panel about one player. Setup stores the player, fills the level and follow
 * flags, then loads the avatar asynchronously. Follow and Unfollow set IsLoading and pass the
 * request to the friends manager. The panel learns the outcome only through the FollowerChanged
 * signal, whose handler recomputes the flags and clears IsLoading. Each setter raises
 * PropertyChanged only on a real change, and the UI bindings refresh from those notifications.
 */
using System.ComponentModel;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Network.Friends;
using GalraLio.MyGym.Core.Social;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.PlayerProfile.Facade;
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.HUD.Elements
{
	[Binding]
	public class GymOwnerViewModel : strange.extensions.mediation.impl.View, System.ComponentModel.INotifyPropertyChanged
	{
		private ILogicPlayerProfile _PlayerProfile;
		private IServerApi _ServerApi;
		private IFriendsManager _FriendsManager;
		private AvatarLoader _AvatarLoader;
		private FollowerChanged _FollowerChanged;
		private int _Level;
		private Sprite _Avatar;
		private bool _HasAvatar;
		private bool _CanBeFollowed;
		private bool _CanBeUnfollowed;
		private bool _IsSocialNetworksFriend;
		private bool _ErrorOccured;
		private bool _IsLoading;
		/// <summary>
		/// Stays null until Setup runs, and OnFollowerChanged uses that to ignore signals that
		/// arrive before then.
		/// </summary>
		private Player _Player;

		[Inject]
		public ILogicPlayerProfile PlayerProfile
		{
			get
			{
				return _PlayerProfile;
			}
			set
			{
				if (object.Equals(_PlayerProfile, value))
				{
					return;
				}
				_PlayerProfile = value;
				this.OnPropertyChanged("PlayerProfile");
			}
		}

		[Inject]
		public IServerApi ServerApi
		{
			get
			{
				return _ServerApi;
			}
			set
			{
				if (object.Equals(_ServerApi, value))
				{
					return;
				}
				_ServerApi = value;
				this.OnPropertyChanged("ServerApi");
			}
		}

		[Inject]
		public IFriendsManager FriendsManager
		{
			get
			{
				return _FriendsManager;
			}
			set
			{
				if (object.Equals(_FriendsManager, value))
				{
					return;
				}
				_FriendsManager = value;
				this.OnPropertyChanged("FriendsManager");
			}
		}

		[Inject]
		public AvatarLoader AvatarLoader
		{
			get
			{
				return _AvatarLoader;
			}
			set
			{
				if (object.Equals(_AvatarLoader, value))
				{
					return;
				}
				_AvatarLoader = value;
				this.OnPropertyChanged("AvatarLoader");
			}
		}

		[Inject]
		public FollowerChanged FollowerChanged
		{
			get
			{
				return _FollowerChanged;
			}
			set
			{
				if (object.Equals(_FollowerChanged, value))
				{
					return;
				}
				_FollowerChanged = value;
				this.OnPropertyChanged("FollowerChanged");
			}
		}

		[Binding]
		public string Name
		{
			get
			{
				var player = Player;
				return player?.Name;
			}
		}

		[Binding]
		public int Level
		{
			get
			{
				return _Level;
			}
			set
			{
				if (_Level == value)
				{
					return;
				}
				_Level = value;
				this.OnPropertyChanged("Level");
			}
		}

		[Binding]
		public Sprite Avatar
		{
			get
			{
				return _Avatar;
			}
			set
			{
				if (object.Equals(_Avatar, value))
				{
					return;
				}
				_Avatar = value;
				this.OnPropertyChanged("Avatar");
			}
		}

		[Binding]
		public bool HasAvatar
		{
			get
			{
				return _HasAvatar;
			}
			set
			{
				if (_HasAvatar == value)
				{
					return;
				}
				_HasAvatar = value;
				this.OnPropertyChanged("HasAvatar");
			}
		}

		[Binding]
		public bool NeedHelp
		{
			get
			{
				var player = Player;
				// Reports false while no player is set.
				return player?.NeedHelp ?? false;
			}
		}

		[Binding]
		public bool CanBeFollowed
		{
			get
			{
				return _CanBeFollowed;
			}
			set
			{
				if (_CanBeFollowed == value)
				{
					return;
				}
				_CanBeFollowed = value;
				this.OnPropertyChanged("CanBeFollowed");
			}
		}

		[Binding]
		public bool CanBeUnfollowed
		{
			get
			{
				return _CanBeUnfollowed;
			}
			set
			{
				if (_CanBeUnfollowed == value)
				{
					return;
				}
				_CanBeUnfollowed = value;
				this.OnPropertyChanged("CanBeUnfollowed");
			}
		}

		[Binding]
		public bool IsSocialNetworksFriend
		{
			get
			{
				return _IsSocialNetworksFriend;
			}
			set
			{
				if (_IsSocialNetworksFriend == value)
				{
					return;
				}
				_IsSocialNetworksFriend = value;
				this.OnPropertyChanged("IsSocialNetworksFriend");
			}
		}

		[Binding]
		public bool ErrorOccured
		{
			get
			{
				return _ErrorOccured;
			}
			set
			{
				if (_ErrorOccured == value)
				{
					return;
				}
				_ErrorOccured = value;
				this.OnPropertyChanged("ErrorOccured");
			}
		}

		[Binding]
		public bool IsLoading
		{
			get
			{
				return _IsLoading;
			}
			set
			{
				if (_IsLoading == value)
				{
					return;
				}
				_IsLoading = value;
				this.OnPropertyChanged("IsLoading");
			}
		}

		private Player Player
		{
			get
			{
				return _Player;
			}
			set
			{
				if (object.Equals(_Player, value))
				{
					return;
				}
				_Player = value;
				// Name and NeedHelp are computed from Player and have no setters of their own, so
				// their change notices are raised here.
				this.OnPropertyChanged("Name");
				this.OnPropertyChanged("NeedHelp");
				this.OnPropertyChanged("Player");
			}
		}

		protected override void Awake()
		{
			base.Awake();
			// The listener is added only if FollowerChanged is non-null at this point; OnDestroy
			// removes it under the same condition.
			FollowerChanged?.AddListener(this.OnFollowerChanged);
		}

	    protected override void OnDestroy()
		{
			base.OnDestroy();
			FollowerChanged?.RemoveListener(this.OnFollowerChanged);
		}

		/// <summary>
		/// Expects a non-null player. Because this is async void, callers cannot await the avatar
		/// load, and HasAvatar becomes true only after the load finishes.
		/// </summary>
		public async void Setup(Player player)
		{
			Player = player;
			Level = Player.Level;
			// A level of 0 on the player falls back to the local profile's level, so Player.Level
			// 0 with profile level 7 gives 7.
			if (Level == 0)
			{
				Level = PlayerProfile.level;
			}

			SetPlayerType(Player.Type);

			Avatar = await AvatarLoader.RefreshAvatarFor(player);
			HasAvatar = true;
		}

		private void OnFollowerChanged(Player player)
		{
			if (Player == null)
			{
				return;
			}
			// A change to this player updates its own flags. A change to another player who became
			// a followee may use up follow capacity, so only CanBeFollowed is recomputed.
			if (player.NetworkId == Player.NetworkId)
			{
				SetPlayerType(player.Type);
			}
			else if (player.Type == PlayerType.Followee)
			{
				CanBeFollowed = FriendsManager.CanAddMoreFollowers;
			}
		}

		private void SetPlayerType(PlayerType type)
		{
		    // Clearing IsLoading here ends the wait that Follow or Unfollow started, once the
		    // signal for this player arrives.
		    IsLoading = false;
			// For a friend, only IsSocialNetworksFriend changes; CanBeFollowed and CanBeUnfollowed
			// keep their earlier values.
			if (type == PlayerType.Friend)
			{
				IsSocialNetworksFriend = true;
			}
			else
			{
				IsSocialNetworksFriend = false;
				CanBeFollowed = FriendsManager.CanAddMoreFollowers;
				// Unfollow is offered only when this player is already a followee.
				CanBeUnfollowed = type == PlayerType.Followee;
			}
		}

		[Binding]
		public void Follow()
		{
			IsLoading = true;
			// Hides the follow action until SetPlayerType recomputes it from the signal.
			CanBeFollowed = false;
			FriendsManager.Follow(Player);
		}

		[Binding]
		public void Unfollow()
		{
			IsLoading = true;
            CanBeUnfollowed = false;
			FriendsManager.Unfollow(Player);
		}

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		public virtual void OnPropertyChanged(string propertyName)
		{
			// Copying the delegate first means that a handler removed between the null check and
			// the call cannot cause a null invocation.
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
