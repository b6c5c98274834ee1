/*
 * Adapts the Facebook SDK to ISocialNetwork as a scene view that runs its asynchronous work in
 * coroutines. Init, login and the profile request each keep their running IEnumerator in a field:
 * initJob, loginJob and getMeJob. A non-null field is the in-progress flag that other jobs wait
 * on. Login and friend requests wait for initJob, and init and login wait for getMeJob. A login
 * counts as successful only once the /me profile is loaded into me. The result goes to queued
 * callbacks and to the SocialNetworkStateChanged signal. Avatars and friends stay cached until
 * logout or a failed profile request clears them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using GalraLio.MyGym.Core.Strange.Signals;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GalraLio.MyGym.Core.SocialAPI.Networks
{
	public class SocialNetworkFacebook : strange.extensions.mediation.impl.View, ISocialNetwork
	{
		public enum PictureType
		{
			/// <summary>
			/// Member names are used verbatim as the type value in the picture request, so renaming
			/// one changes the request.
			/// </summary>
			small,
			normal,
			album,
			large,
			square
		}

		[Inject]
		public SocialNetworkStateChanged SocialNetworkStateChanged { get; set; }

		[Tooltip("Facebook permissions to request on login. See https://developers.facebook.com/docs/facebook-login/permissions for details.")]
		[ContextMenuItem("Open documentation page", "EditorOpenPermissionsDocumentation")]
		public string[] requestedLoginPermissions;

		public PictureType friendsAvatarsPictureType = PictureType.large;

		/// <summary>
		/// Holds the combined callbacks of every caller waiting on the current login. It is reset
		/// when a login starts and set to null after it is invoked.
		/// </summary>
		private OnLoginComplete onLoginCompleteCallback = delegate { };

		private IEnumerator initJob;

		/// <summary>
		/// On return from background after Initialize, init runs again. PerformInit ignores this
		/// while a run is already in progress.
		/// </summary>
		private void OnApplicationPause(bool pauseStatus)
		{
			if (!pauseStatus && initializeInvoked)
				PerformInit();
		}

		#region ISocialNetwork implementation

		public NetworkType NetworkType => NetworkType.Facebook;
		public NetworkFeatures SupportedFeatures => NetworkFeatures.SupportsInvites;
		public ConnectionSource ConnectionSource { get; private set; }

		/// <summary>
		/// Reports LoggedIn from SDK state alone, so the profile in me may not be loaded yet.
		/// </summary>
		NetworkState ISocialNetwork.GetNetworkState()
		{
			return FB.IsInitialized && FB.IsLoggedIn
				? NetworkState.LoggedIn
				: NetworkState.LoggedOut;
		}

		private bool initializeInvoked;
		void ISocialNetwork.Initialize()
		{
			// Later calls are ignored, and resumes re-run init through OnApplicationPause instead.
			if (initializeInvoked)
				return;
			initializeInvoked = true;

			PerformInit();
		}

		void ISocialNetwork.TryLogin(OnLoginComplete onComplete, ConnectionSource source)
		{
			// A loaded profile means an earlier login fully succeeded, so the callback fires
			// synchronously without starting a coroutine.
			if (FB.IsLoggedIn && me != null)
				onComplete(NetworkType, LoginResult.OK);
			else
				QueueLogin(onComplete, source);
		}

		void ISocialNetwork.Logout()
		{
			// Cleanup drops the profile, friends and avatar caches so they do not outlive the
			// session.
			if (FB.IsInitialized && FB.IsLoggedIn)
			{
				FB.LogOut();
				Cleanup();
			}
		}

		public void Share(SocialPost post)
		{
			if (!FB.IsInitialized)
				return;

			var description = post.Text;
			var link = post.Uri;
			var linkName = post.LinkName;
			var pictureUri = post.Picture;

			// Empty strings fill the FeedShare parameters that SocialPost has no field for, and
			// the result is only logged.
			FB.FeedShare(description, link, linkName, string.Empty, string.Empty, pictureUri, string.Empty,
				result =>
				{
					Debug.Log($"Facebook share result: {result}");
				});
		}

		private UserData me;
		UserData ISocialNetwork.GetSelfUserData()
		{
			return me;
		}

		private UserData[] friendsCache;

		void ISocialNetwork.GetFriends(OnGetFriendsComplete onComplete)
		{
			StartCoroutine(GetFriendsJob(onComplete));
		}

		private Dictionary<string, Texture2D> avatarsCache = new Dictionary<string, Texture2D>(64);
		void ISocialNetwork.GetAvatarPicture(string userId, OnGetFriendAvatarImageComplete onComplete)
		{
			if (!FB.IsInitialized)
				return;

			// A cached texture is returned synchronously. Otherwise the callback fires later with
			// the texture, or with null on failure.
			if (avatarsCache.TryGetValue(userId, out var avatar))
				onComplete(NetworkType, avatar);
			else
			{
				// With the default setting, user 123 gives "/123/picture?type=large".
				var apiRequest = $"/{userId}/picture?type={friendsAvatarsPictureType}";
				FB.API(apiRequest, HttpMethod.GET, result =>
				{
					if (!(result is null) && !result.Cancelled && result.Texture != null)
					{
						avatarsCache[userId] = result.Texture;
						onComplete(NetworkType, result.Texture);
					}
					else
					{
						Debug.LogError($"Facebook: 'GET /user/picture' request failed: {(result is null ? string.Empty : result.Error)}.");
						onComplete(NetworkType, null);
					}
				});
			}
		}

		void ISocialNetwork.ShowInviteDialog()
		{
			if (!FB.IsInitialized)
				return;

			var targetAppUri = new Uri("https://fb.me/YOUR_APP_LINK_ID"); // app deep link
			var iosImageUri = new Uri("https://images.example/invite-image.png");

			FB.Mobile.AppInvite(targetAppUri, iosImageUri);
		}

		void ISocialNetwork.ReportScore(long score, string leaderboardId)
		{
			Debug.LogWarning("Facebook doesn't support leaderboards");
		}

		void ISocialNetwork.ShowLeaderboardWindow(TimeScope timeScope)
		{
			Debug.LogWarning("Facebook doesn't support leaderboards");
		}

		void ISocialNetwork.ReportAchievement(string achievementId, float progressPercents)
		{
			Debug.LogWarning("Facebook doesn't support achievements");
		}
		void ISocialNetwork.ResetAllAchievements()
		{
			Debug.LogWarning("Facebook doesn't support achievements");
		}
		#endregion

		private void PerformInit()
		{
			// Allows one init run at a time; PerformInitJob clears initJob when it ends.
			if (initJob == null)
			{
				initJob = PerformInitJob();

				StartCoroutine(initJob);
			}
		}

		private IEnumerator PerformInitJob()
		{
			yield return null;

			var initPending = false;
			// If the SDK already restored a session, the profile is fetched right away so me is
			// ready before the state is dispatched.
			Action activateAndGetMe = () =>
			{
				FB.ActivateApp();

				if (FB.IsLoggedIn && me == null)
				{
					Debug.Log("Facebook: Facebook is logged in right after initialization, trying to get information about me...");

					StartGetMeJob();
				}
			};

			if (FB.IsInitialized)
				activateAndGetMe();
			else
			{
				// The Init callback clears this flag whether or not initialization succeeded, so
				// the wait below always ends.
				initPending = true;

				FB.Init(() =>
				{
					initPending = false;

					if (FB.IsInitialized)
						activateAndGetMe();
					else
						Debug.LogWarning("Facebook: Failed to initialize Facebook.");
				});
			}

			// Waits for both the SDK init callback and any profile request, so the dispatched
			// state reflects a loaded session.
			if (initPending || getMeJob != null)
				yield return new WaitWhile(() => initPending || getMeJob != null);

			initJob = null;
			// Dispatched after every init run, including resumes. The result is OK when
			// initialized and logged in, and Failed otherwise.
			SocialNetworkStateChanged.Dispatch(NetworkType, ((ISocialNetwork)this).GetNetworkState() == NetworkState.LoggedIn ? LoginResult.OK : LoginResult.Failed);
		}

		#region Login

		private IEnumerator LoginJob(ConnectionSource source)
		{
			yield return null;

			// Waits out any init run so the IsInitialized check below sees its result.
			if (initJob != null)
				yield return new WaitWhile(() => initJob != null);

			// Stays false when already logged in, so the wait below passes at once and only the
			// profile fetch runs.
			var busy = false;
			if (FB.IsInitialized)
			{
				if (!FB.IsLoggedIn)
				{
					busy = true;
					FB.LogInWithReadPermissions(requestedLoginPermissions, (ILoginResult res) =>
					{
						busy = false;

						if (res.Error != null)
							Debug.LogErrorFormat("Facebook: Error Response: {0}\n", res.Error);
						else if (!FB.IsLoggedIn)
							Debug.Log("Facebook: Login canceled by Player.");
						else
							Debug.Log("Facebook: Logged in.");
					});
				}
			}
			else
			{
				Debug.LogError("Facebook: Not initialized when trying to login.");
			}

			yield return new WaitWhile(() => busy);


			// A session without a loaded profile is still a failure, so the profile is fetched
			// here and awaited.
			if (FB.IsInitialized && FB.IsLoggedIn && me == null)
			{
				StartGetMeJob();
				yield return new WaitUntil(() => getMeJob == null);
			}

			// Cleared before the callbacks run, so a callback that calls TryLogin starts a new job
			// instead of joining this finished one.
			loginJob = null;
			var state = FB.IsInitialized && FB.IsLoggedIn && me != null
				? LoginResult.OK
				: LoginResult.Failed;

			if (state == LoginResult.OK)
				ConnectionSource = source;

			// The delegate is taken and nulled before invoking, so each queued caller is called
			// once.
			if (onLoginCompleteCallback != null)
			{
				var complete = onLoginCompleteCallback;
				onLoginCompleteCallback = null;

				complete(NetworkType, state);
			}

			SocialNetworkStateChanged.Dispatch(NetworkType, state);
		}

		private IEnumerator loginJob;
		private void QueueLogin(OnLoginComplete onComplete, ConnectionSource source)
		{
			// Callers arriving during a running login are appended to the multicast delegate and
			// receive the same result.
			if (loginJob != null)
			{
				if (onComplete != null)
					onLoginCompleteCallback += onComplete;
			}
			else
			{
				loginJob = LoginJob(source);
				// A null callback becomes a no-op, so callers queued later can be added with +=.
				onLoginCompleteCallback = onComplete ?? delegate { };

				StartCoroutine(loginJob);
			}
		}

		#endregion

		#region Me

		private void StartGetMeJob()
		{
			getMeJob = GetMeJob();
			StartCoroutine(getMeJob);
		}

		private IEnumerator getMeJob;
		private IEnumerator GetMeJob()
		{
			yield return null;

			Debug.Log("Facebook: Getting information about me...");

			var busy = true;
			// The profile is valid only with an id. Name and email are set only when present in
			// the response.
			var apiRequest = "/me?fields=id,name,email";

			FB.API(apiRequest, HttpMethod.GET, result =>
			{
				busy = false;

				if (!(result is null) && !result.Cancelled && result.ResultDictionary is object)
				{
					Debug.LogFormat("Facebook: Got information about me.");

					var resultDictionary = result.ResultDictionary;

					if (resultDictionary.ContainsKey("id"))
					{
						me = new UserData(resultDictionary["id"].ToString());

						if (resultDictionary.ContainsKey("name"))
							me.name = resultDictionary["name"].ToString();

						if (resultDictionary.ContainsKey("email"))
							me.email = resultDictionary["email"].ToString();

						Debug.LogFormat("Facebook: Got self: {0}.", me);
					}
					else
					{
						Debug.LogErrorFormat("Facebook: 'GET /me' request response doesn't contain required field: id: {0}", resultDictionary);
						// Without an id the session is logged out and all cached data is cleared,
						// so the login later reports Failed.
						FB.LogOut();
						Cleanup();
					}
				}
				else
				{
					Debug.LogErrorFormat("Facebook: 'GET /me' request failed: {0}.", result is null ? string.Empty : result.Error);
					FB.LogOut();
					Cleanup();
				}
			});

			yield return new WaitWhile(() => busy);

			// Clearing the field releases the waits in PerformInitJob and LoginJob.
			getMeJob = null;
		}

		private void Cleanup()
		{
			friendsCache = null;
			avatarsCache.Clear();
			me = null;
		}

		#endregion

		#region Friends

		private IEnumerator GetFriendsJob(OnGetFriendsComplete onComplete)
		{
			Debug.Log("[Friends] Getting friends from facebook");

			yield return null;

			if (initJob != null)
				yield return new WaitWhile(() => initJob != null);

			if (!FB.IsInitialized || !FB.IsLoggedIn)
			{
				onComplete(NetworkType, false, null);
			}
			else
			{
				// Only a non-empty response fills this cache, so an empty friend list is requested
				// again each time.
				if (friendsCache != null)
				{
					onComplete(NetworkType, true, friendsCache);
				}
				else
				{
					var busy = true;
					FB.API("me/friends?fields=id,name", HttpMethod.GET, result =>
					{
						busy = false;

						if (!(result is null) && !result.Cancelled && result.ResultDictionary is object)
						{
							if (result.ResultDictionary.ContainsKey("data"))
							{
								if (result.ResultDictionary["data"] is IEnumerable<object> data && data.Any())
								{
									var dataList = data as List<object>;
									// Each entry is a dictionary with the id and name keys
									// requested by the fields parameter.
									friendsCache = dataList.Cast<Dictionary<string, object>>().Select(i => new UserData(i["id"].ToString(), i["name"].ToString())).ToArray();

									onComplete(NetworkType, true, friendsCache);
								}
								else
								{
									onComplete(NetworkType, true, new UserData[0]);
								}
							}
							else
							{
								Debug.LogErrorFormat("Facebook: 'GET /me/friends' response doesn't contained data: Data available: {0}.", result.ResultDictionary);
								onComplete(NetworkType, false, null);
							}
						}
						else
						{
							Debug.LogErrorFormat("Facebook: 'GET /me/friends' request failed: {0}.", result is null ? string.Empty : result.Error);
							onComplete(NetworkType, false, null);
						}
					});

					// Keeps the coroutine alive until the API responds; onComplete is called from
					// inside the response handler.
					yield return new WaitWhile(() => busy);
				}
			}
		}

		#endregion
	}
}
