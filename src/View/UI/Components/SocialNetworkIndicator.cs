/*
 * Shows one social network's connection state as a toggle and a label, and hides itself when the
 * network is missing or uninitialized. Start maps the network's current state to one of three
 * display modes. Turning the toggle while logged out starts a login, and the resulting state picks
 * the next mode. The isListeningToToggle flag keeps toggle changes made in code from starting a
 * login.
 */
using JetBrains.Annotations;
using System;
using GalraLio.MyGym.Core.Legal;
using GalraLio.MyGym.Core.Social;
using GalraLio.MyGym.Core.Social.Networks;
using strange.extensions.mediation.impl;
using GalraLio.MyGym.Data;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.Components
{
	[UsedImplicitly]
	public class SocialNetworkIndicator : strange.extensions.mediation.impl.View
	{
		[EditorAssigned, SerializeField] private SocialNetworkType socialNetworkType;
		[EditorAssigned, SerializeField] private Toggle toggle;
		[EditorAssigned, SerializeField] private Text text;
		[EditorAssigned, SerializeField] private Image toggleOffImage;
		[EditorAssigned, SerializeField] private Image toggleOnImage;
		[EditorAssigned, SerializeField] private Color disabledColor;

		private bool isListeningToToggle;
		private SocialNetwork network;

		[Inject] public ISocialManager SocialManager { get; set; }
		[Inject] public IUserLegal UserLegal { get; set; }

		protected override void Start()
		{
			base.Start();
			network = SocialManager.Get(socialNetworkType);
			
			if (network == null)
			{
				gameObject.SetActive(false);
				return;
			}

			switch (network.State)
			{
				case SocialNetworkState.Unitialized:
					gameObject.SetActive(false);
					break;
				case SocialNetworkState.LoggedInAndSynced:
					SwitchToConnected();
					break;
				case SocialNetworkState.Syncing:
					SwitchToConnecting();
					break;
				case SocialNetworkState.LoggedIn:
				case SocialNetworkState.LoggedOut:
					SwitchToDisconnected();
					break;
			}
		}

		[UsedImplicitly]
		public void OnToggleValueChanged(bool value)
		{
			if (!isListeningToToggle)
				return;
			// Only a logged-out network starts a login; in any other state the toggle change is
			// ignored.
			if (network.State != SocialNetworkState.LoggedOut)
				return;
			SwitchToConnecting();
		}

		private void SwitchToDisconnected()
		{
			// The toggle is set before listening resumes, so this assignment cannot start a login.
			toggle.isOn = false;
			text.text = Loc.Get("settingsDisconnected");
			isListeningToToggle = true;
		}

		private async void SwitchToConnected()
		{
			isListeningToToggle = false;
			toggle.isOn = true;
			toggle.interactable = false;
			// The label reference is captured before the await and written once the user data
			// arrives; the images change only after that.
			var textCopy = text;

			var name = await network.GetUserDataAsync();
			textCopy.text = name.name;

			toggleOffImage.enabled = false;
			toggleOnImage.color = disabledColor;
		}

		private async void SwitchToConnecting()
		{
			isListeningToToggle = false;
			var network = SocialManager.Get(socialNetworkType);
			await network.LoginAndSync(UserLegal);
			Debug.Log($"State of {network.Type} after login: {network.State}");
			// Unlike Start, a network that is still Syncing after login is shown as disconnected,
			// which lets the toggle start another login.
			switch (this.network.State)
			{
				case SocialNetworkState.Unitialized:
					gameObject.SetActive(false);
					break;
				case SocialNetworkState.LoggedInAndSynced:
					SwitchToConnected();
					break;
				case SocialNetworkState.Syncing:
				case SocialNetworkState.LoggedIn:
				case SocialNetworkState.LoggedOut:
					SwitchToDisconnected();
					break;
			}
		}
	}
}
