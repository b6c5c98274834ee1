/*
 * Shows and toggles the like on the visited gym's owner. Start loads the count and the liked state
 * from the server. Like flips the local state and adjusts the count by one. OnDestroy sends a like
 * request and dispatches GymLiked only if the final state differs from the loaded one.
 */
using System.ComponentModel;
using GalraLio.MyGym.Core.Strange.Signals;
using UnityEngine;
using UnityEngine.UI;
using UnityWeld.Binding;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Rooms;

namespace GalraLio.MyGym.View.UI.HUD.Elements
{
	[Binding]
	public class LikesPanelViewModel : strange.extensions.mediation.impl.View, System.ComponentModel.INotifyPropertyChanged
	{
		private GymOwner _GymOwner;
		private GymLiked _GymLiked;
		private IServerApi _ServerApi;
		private bool _LikesAvailable;
		private int _Likes;
		private bool alreadyLiked;
		/// <summary>
		/// Holds the liked state loaded in Start; OnDestroy compares the final state against it.
		/// </summary>
		private bool alreadyLikedOnStart;
		private string likedProfileId;

		[Inject]
		public GymOwner GymOwner
		{
			get
			{
				return _GymOwner;
			}
			set
			{
				if (object.Equals(_GymOwner, value))
				{
					return;
				}
				_GymOwner = value;
				this.OnPropertyChanged("GymOwner");
			}
		}

		[Inject]
		public GymLiked GymLiked
		{
			get
			{
				return _GymLiked;
			}
			set
			{
				if (object.Equals(_GymLiked, value))
				{
					return;
				}
				_GymLiked = value;
				this.OnPropertyChanged("GymLiked");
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

		[Binding]
		public bool LikesAvailable
		{
			get
			{
				return _LikesAvailable;
			}
			set
			{
				if (_LikesAvailable == value)
				{
					return;
				}
				_LikesAvailable = value;
				this.OnPropertyChanged("LikesAvailable");
			}
		}

		[Binding]
		public bool AlreadyLiked
		{
			get
			{
				return alreadyLiked;
			}
			set
			{
				if (alreadyLiked == value)
				{
					return;
				}
				alreadyLiked = value;
			    this.OnPropertyChanged("AlreadyLiked");
			    // Each toggle moves Likes by one, so a count of 5 becomes 4 when the like is
			    // removed.
			    if (alreadyLiked)
				{
					Likes += 1;
				}
				else
				{
					Likes -= 1;
				}
			}
		}

		[Binding]
		public int Likes
		{
			get
			{
				return _Likes;
			}
			set
			{
				if (_Likes == value)
				{
					return;
				}
				_Likes = value;
				// HasLikes is derived from Likes, so its change notice is raised here.
				this.OnPropertyChanged("HasLikes");
				this.OnPropertyChanged("Likes");
			}
		}

		[global::UnityWeld.Binding.Binding]
		public bool HasLikes
		{
			get
			{
				return Likes > 0;
			}
		}

		protected override async void Start()
		{
			base.Start();

			// The gym shown; on a visit to the next gym the owner changes before this panel goes.
			likedProfileId = GymOwner.Owner.ProfileId;
			var apiResponse = await ServerApi.GetLikesAsync(likedProfileId);
			// On a failed response, LikesAvailable stays false and the like state keeps its
			// defaults.
			if (!apiResponse.IsOk)
				return;

			// Setting AlreadyLiked also shifts Likes by one, but the server count assigned next
			// overwrites that: with Liked true and Likes 5, the count ends at 5.
			AlreadyLiked = apiResponse.Result.Liked;
            alreadyLikedOnStart = alreadyLiked;
            Likes = apiResponse.Result.Likes;
			LikesAvailable = true;
		}

		[global::UnityWeld.Binding.Binding]
		public void Like()
		{
			AlreadyLiked = !AlreadyLiked;
		}

	    protected override void OnDestroy()
	    {
	        // Liking and then unliking during one visit returns to the starting state, so nothing
	        // is sent; LikeAsync is not awaited.
	        if (alreadyLiked != alreadyLikedOnStart)
	        {
	            GymLiked.Dispatch(Likes);
	            ServerApi.LikeAsync(likedProfileId);
	        }
	        base.OnDestroy();
	    }
	    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		public virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
