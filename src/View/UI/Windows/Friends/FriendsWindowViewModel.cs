/*
 * Drives the friends window by keeping one FriendViewModel per known player in AllFriends and a
 * bound VisibleItems list that RefreshVisibleItems replaces with a filtered set. Awake builds the
 * three tab categories and subscribes to the social friends signal. Each signal, and one empty
 * call at start, puts the premade character first, syncs AllFriends by network id and has the
 * current category prepare the window again. Enabling the component or the network sets IsLoading
 * and requests friends. Switching CurrentTab swaps the category and raises change for the bound
 * Title, StatusLine and tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Core.Legal;
using GalraLio.MyGym.Core.Network.Friends;
using GalraLio.MyGym.Core.Social;
using GalraLio.MyGym.Core.Social.Networks;
using GalraLio.MyGym.Core.Strange.Signals;
using JetBrains.Annotations;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.View.UI.Windows.Friends.Categories;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityWeld.Binding;
using Debug = GalraLio.Debug;

namespace GalraLio.MyGym.View.UI.Windows.Friends
{
	[ Binding ]
	public class FriendsWindowViewModel : WindowViewModel
	{
		// Member Fields

		private Game game;
		private IUserLegal userLegal;
		/// <summary>
		/// Set in the Unity editor; turned into a Player and put at index 0 of every list passed to
		/// OnFriendsUpdated.
		/// </summary>
		[ SerializeField ][ EditorAssigned ]
		protected PlayerDescriptor premadeCharacter;
		private WindowWithOptionsRequest windowWithOptionsRequest;
		private IFriendsManager friendsManager;
		private ISocialManager socialManager;
		private SocialFriendsUpdated socialFriendsUpdated;
		/// <summary>
		/// Used in SyncAllFriends to inject each new FriendViewModel before its Setup call.
		/// </summary>
		private strange.extensions.injector.api.IInjectionBinder binder;
		private Constraints constraints;
		private bool isLoading;
		private bool scrollLocked;
		private bool isFacebookConnected;
		private bool noMoreFriendSuggestions;
		private bool canInviteFriends;
		private bool noFollowersYet;
		/// <summary>
		/// Filled in Awake and null before that, so CategoryByType and the CurrentTab setter only
		/// work after Awake.
		/// </summary>
		private List<FriendsTabCategory> Categories;
		private ObservableList<FriendViewModel> visibleItems = new ObservableList<FriendViewModel>();
		/// <summary>
		/// Starts as the placeholder so Title and StatusLine read empty and CurrentTab reads the
		/// Unknown tab until a real tab is set.
		/// </summary>
		private FriendsTabCategory currentCategory = new NullCategory();
		private List<FriendViewModel> allFriends = new List<FriendViewModel>();
		
		// Member Properties
		
		[Inject]
		public Game Game
		{
			get { return game; }
			set
			{
				// Raises a change only when the injected value differs; the other injected
				// properties follow the same pattern.
				if ( Equals( game, value ) ) return;
				game = value;
				OnPropertyChanged( nameof( Game ) );
			}
		}
		[Inject]
		public IUserLegal UserLegal
		{
			get { return userLegal; }
			set
			{
				if ( Equals( userLegal, value ) ) return;
				userLegal = value;
				OnPropertyChanged( nameof( UserLegal ) );
			}
		}
		[Inject]
		public WindowWithOptionsRequest WindowWithOptionsRequest
		{
			get { return windowWithOptionsRequest; }
			set
			{
				if ( Equals( windowWithOptionsRequest, value ) ) return;
				windowWithOptionsRequest = value;
				OnPropertyChanged( nameof( WindowWithOptionsRequest ) );
			}
		}
		[Inject]
		public IFriendsManager FriendsManager
		{
			get { return friendsManager; }
			set
			{
				if ( Equals( friendsManager, value ) ) return;
				friendsManager = value;
				OnPropertyChanged( nameof( FriendsManager ) );
			}
		}
		[Inject]
		public ISocialManager SocialManager
		{
			get { return socialManager; }
			set
			{
				if ( Equals( socialManager, value ) ) return;
				socialManager = value;
				OnPropertyChanged( nameof( SocialManager ) );
			}
		}
		[Inject]
		public SocialFriendsUpdated SocialFriendsUpdated
		{
			get { return socialFriendsUpdated; }
			set
			{
				if ( Equals( socialFriendsUpdated, value ) ) return;
				socialFriendsUpdated = value;
				OnPropertyChanged( nameof( SocialFriendsUpdated ) );
			}
		}
		[Inject]
		public strange.extensions.injector.api.IInjectionBinder Binder
		{
			get { return binder; }
			set
			{
				if ( Equals( binder, value ) ) return;
				binder = value;
				OnPropertyChanged( nameof( Binder ) );
			}
		}
		[Inject]
		public Constraints Constraints
		{
			get { return constraints; }
			set
			{
				if ( Equals( constraints, value ) ) return;
				constraints = value;
				OnPropertyChanged( nameof( Constraints ) );
			}
		}

		[Binding]
		public bool IsLoading
		{
			get { return isLoading; }
			set
			{
				if ( isLoading == value ) return;
				isLoading = value;
				OnPropertyChanged();
			}
		}
		
		[Binding]
		public string Title { get { return CurrentCategory.Title; } }
		[Binding]
		public string StatusLine { get { return CurrentCategory.StatusLine; } }

		[ Binding ]
		public bool ScrollLocked
		{
			get { return scrollLocked; }
			set
			{
				if ( scrollLocked == value ) return;
				scrollLocked = value;
				OnPropertyChanged( nameof( ScrollLocked ) );
			}
		}
		
		[ Binding ]
		public bool IsFacebookConnected
		{
			get { return isFacebookConnected; }
			set
			{
				if ( isFacebookConnected == value ) return;
				isFacebookConnected = value;
				OnPropertyChanged( nameof( IsFacebookConnected ) );
			}
		}
		
		[ Binding ]
		public bool NoMoreFriendSuggestions
		{
			get { return noMoreFriendSuggestions; }
			set
			{
				if ( noMoreFriendSuggestions == value ) return;
				noMoreFriendSuggestions = value;
				OnPropertyChanged( nameof( NoMoreFriendSuggestions ) );
			}
		}
		
		[ Binding ]
		public bool CanInviteFriends
		{
			get { return canInviteFriends; }
			set
			{
				if ( canInviteFriends == value ) return;
				canInviteFriends = value;
				OnPropertyChanged( nameof( CanInviteFriends ) );
			}
		}

		[ Binding ]
		public bool NoFollowersYet
		{
			get { return noFollowersYet; }
			set
			{
				if ( noFollowersYet == value ) return;
				noFollowersYet = value;
				OnPropertyChanged( nameof( NoFollowersYet ) );
			}
		}
		
		[ Binding ]
		public ObservableList<FriendViewModel> VisibleItems
		{
			get { return visibleItems; }
		}

		[Binding]
		public int CurrentTab
		{
			// The tab is the int value of the category's FriendsTabType, matching the cast in
			// FriendsWindow.ParseOptions.
			get { return (int) CurrentCategory.Type; }
			set
			{
				// Setting the tab already shown does nothing, so PrepareWindow does not run again
				// for it.
				if ( CurrentTab == value ) return;
				CurrentCategory = CategoryByType( (FriendsTabType) value );
				CurrentCategory.PrepareWindow();
				OnPropertyChanged();
			}
		}

		private FriendsTabCategory CurrentCategory
		{
			get { return currentCategory; }
			set
			{
				// Assigning the same category instance raises nothing; OnNetworkDisabled calls
				// PrepareWindow separately, so that still runs.
				if( Equals( currentCategory, value ) ) return;
				currentCategory = value;
				OnPropertyChanged( nameof(Title) );
				OnPropertyChanged( nameof(StatusLine) );
				OnPropertyChanged( nameof(CurrentTab) );
				OnPropertyChanged( nameof(CurrentCategory) );
			}
		}
		
		public List<FriendViewModel> AllFriends
		{
			get { return allFriends; }
			private set
			{
				// OnNetworkDisabled assigns a new list, which passes this check and raises
				// AllFriends; the in-place edits in SyncAllFriends raise nothing.
				if ( Equals( allFriends, value) ) return;
				allFriends = value;
				OnPropertyChanged( nameof( AllFriends ) );
			}
		}
		
		// Member Methods

		private FriendsTabCategory CategoryByType( FriendsTabType type )
		{
			// First throws if no category has the type, which happens for any int set through
			// CurrentTab that no category reports; on several matches the earliest in Categories
			// wins.
			return Categories.First( category => category.Type == type );
		}
		
		// Messages

		protected override void Awake()
		{
			base.Awake();
			
			Categories = new List<FriendsTabCategory>
			{
				new FriendsCategory( this ),
				new FollowersCategory( this ),
				new FindFriendsCategory( this ),
			};
			// The listener is removed again in OnDestroy.
			SocialFriendsUpdated.AddListener( OnFriendsUpdated );
			
			Reset();
			// The empty list still gets the premade character prepended, so AllFriends holds that
			// entry before any other update.
			OnFriendsUpdated(new List<Player>()); //just init to update buttons as soon as they are away
		}
		
		private void Reset()
		{
			VisibleItems.Clear();
		}
		
		protected override void OnEnable()
		{
			base.OnEnable();
			IsLoading = true;
			// Each enable requests the friends list again.
			FriendsManager.FriendsRequested();
		}

		private void OnFriendsUpdated( List<Player> players )
		{
			// Changes the caller's list: the premade character becomes index 0 before syncing.
			players.Insert( 0, new Player( premadeCharacter ) );
			
			SyncAllFriends( players );
			// Before a tab is chosen the current category is the placeholder, whose PrepareWindow
			// does nothing.
			CurrentCategory.PrepareWindow();
			// Invites need the social manager initialized and Facebook exactly in the LoggedIn
			// state; any other state gives false.
			CanInviteFriends = SocialManager.IsInitialized && SocialManager.Get<FacebookNetwork>().State == SocialNetworkState.LoggedIn;
		}

		private void SyncAllFriends( List<Player> players )
		{
			// Iterates a copy because entries are removed from AllFriends inside the loop.
			var toRemove = AllFriends.ToList();
			foreach( var viewModel in toRemove )
			{
				var item = players.FirstOrDefault( p => p.NetworkId == viewModel.Player.NetworkId );
				// A view model goes when its network id is gone or the player's Type changed. For
				// AllFriends with ids A and B, and players A (new type) and C, both A and B are
				// removed, then A and C get fresh view models below.
				if( item == null || item.Type != viewModel.Player.Type )
				{
					AllFriends.Remove( viewModel );
					// Unhooking stops a dropped view model from still calling Unfollow.
					viewModel.UnfollowRequested -= Unfollow;
				}				
			}
			
			foreach( var player in players )
			{
				// Checked against the list as it grows, so several players sharing a network id
				// yield one view model, built from the first of them.
				if( AllFriends.All( model => model.Player.NetworkId != player.NetworkId ) )
				{
					var viewModel = new FriendViewModel();
					Binder.injector.Inject( viewModel );
					viewModel.Setup( player );
					viewModel.UnfollowRequested += Unfollow;
					AllFriends.Add( viewModel );
				}
			}				
		}
			
		public void RefreshVisibleItems( List<FriendViewModel> filtered )
		{
			// Snapshot of what was visible before the call, used both for removal and for deciding
			// what to add.
			var toRemove = VisibleItems.ToList();
			foreach( var viewModel in toRemove )
			{
				if( filtered.All( p => p.Player.NetworkId != viewModel.Player.NetworkId ) )
				{
					// Removed items are flagged Disposed; items added below get the flag cleared.
					viewModel.Disposed = true;
					VisibleItems.Remove( viewModel );
				}
			}
			
			foreach( var player in filtered )
			{
				// Tested against the old snapshot, so an item whose id was already visible keeps
				// its existing instance. For visible A and B and filtered B and C, A is disposed
				// and removed, B stays, and C is added.
				if( toRemove.All( model => model.Player.NetworkId != player.Player.NetworkId ) )
				{
					player.Disposed = false;
					VisibleItems.Add( player );
				}
			}
		}

		private void Unfollow( FriendViewModel friend )
		{
			IsLoading = true;
			// The friend leaves the visible list at once, before the user answers.
			VisibleItems.Remove( friend ); 
			var confirmWnd = FindObjectOfType<GUIRoot>().confirmWnd;
			confirmWnd.OnCustom( Loc.Get( "idUnfollowConfirmHeader" ), Loc.Get( "idUnfollowConfirmQuestion" ) );
			// Starts the unfollow, then reopens the friends list on the Followers tab before
			// awaiting the call.
			confirmWnd.OnConfirm = async () =>
			{
				var task = FriendsManager.Unfollow( friend.Player );
				WindowWithOptionsRequest.Dispatch( new FriendsList(), new FriendWindowOptions
				{
					Category = FriendsTabType.Followers
				} );
				await task;
			};
			// Cancelling also reopens the Followers tab but sends no unfollow.
			confirmWnd.OnCancel = () =>
			{
				WindowWithOptionsRequest.Dispatch( new FriendsList(), new FriendWindowOptions
				{
					Category = FriendsTabType.Followers
				} );
			};
		}

		[ Binding ]
		public async void TryConnectFacebook()
		{
			IsLoading = true;
			var network = SocialManager.Get<FacebookNetwork>();
			try
			{
				await network.LoginAndSync( UserLegal );
			}
			finally
			{
				// IsLoading is cleared whatever the login result.
				IsLoading = false;
			}
			// Only the fully synced state marks Facebook as connected; LoggedIn alone leaves the
			// flag unchanged.
			if( network.State == SocialNetworkState.LoggedInAndSynced )
			{
				IsLoading = false;
				IsFacebookConnected = true;
			}
		}
		
		[ Binding ]
		public void Invite()
		{
		}
		
		// UnityEngine
		
		protected override void OnDestroy()
		{
			base.OnDestroy();
			// The null-conditional skips removal when the signal was never injected.
			SocialFriendsUpdated?.RemoveListener( OnFriendsUpdated );
		}

		protected override void OnNetworkDisabled()
		{
			// Offline, only players whose IsLina is true are kept, and the view falls back to the
			// Friends tab.
			AllFriends = AllFriends.Where( model => model.Player.IsLina ).ToList();
			CurrentCategory = CategoryByType( FriendsTabType.Friends );
			// Called explicitly because the setter does nothing when Friends was already the
			// current category.
			CurrentCategory.PrepareWindow();
		}

		protected override void OnNetworkEnabled()
		{
			// Back online, the friends list is requested again.
			IsLoading = true;
			FriendsManager.FriendsRequested();
		}
	}
}
