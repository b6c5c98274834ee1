/*
 * Brings the network session up once login finishes. It awaits the session login, runs auto-login
 * for the social networks that allow it, and then checks that the player profile exists. If login
 * succeeded, it may defer once through Session.WaitAsync when too little time has passed.
 * Otherwise it fetches the legal data, opens the connection and initializes the social manager and
 * friends, in that order. If login failed, it sends DevicesOverload to its own session callback
 * and every other error code to the generic failure callback.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Network.Friends;
using GalraLio.MyGym.Core.Network.Server.Transport;
using GalraLio.MyGym.Core.Social;
using GalraLio.MyGym.Core.Social.Networks;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Network.Connection.Status;
using GalraLio.MyGym.Network.Messages;
using GalraLio.Utils;
using UnityEngine;

#endregion

namespace GalraLio.MyGym.Strange.Commands.Technical
{
    public class TryToStartNetworkSessionCommand : strange.extensions.command.impl.Command
    {
        /// <summary>
        /// Prevents a second deferral if this same instance runs Execute again.
        /// </summary>
        private bool networkStartedWithDelay;

        #region Injections

        [Inject]
        public Session Session { get; set; }

        [Inject]
        public Messaging Messaging { get; set; }

        [Inject]
        public Game Game { get; set; }

        [Inject]
        public ISocialManager SocialManager { get; set; }

        [Inject]
        public IFriendsManager FriendsManager { get; set; }

        [Inject]
        public IPlayerProfileManager PlayerProfile { get; set; }

        [Inject]
        public Core.Legal.IUserLegal UserLegal { get; set; }
        #endregion

        #region Public members

        public override async void Execute()
        {
            var loginResult = await Session.LoginTask;
            // The stopwatch starts after the login task completes, so Elapsed covers only the
            // social auto-login step.
            var timer = new AutoStopWatch();
            // The status is reset before any network work, so observers never see a stale status
            // while login continues.
            Messaging.ConnectionStatus = ConnectionStatus.Undefined;

            await AutoLoginToSocialNetworks();

            // A missing profile ends the command with only a log message, even after a successful
            // login; no failure callback is raised.
            if (PlayerProfile.Profile == null)
            {
                Debug.LogError($"PlayerProfile not initialized by Session.LoginTask!");
                return;
            }

            if (loginResult.Success)
            {
                var neededMinTime = Session.NextTimeToFetchConfig;
                Debug.Log($"OnLoginSuccess. Elapsed {timer.Elapsed.TotalMilliseconds}. Neede time {neededMinTime} ms.");

                // Both values are milliseconds. For example, with neededMinTime 500 and 120 ms
                // elapsed, the command sets the flag, waits, and returns without opening the
                // connection.
                if (timer.Elapsed.TotalMilliseconds < neededMinTime && !networkStartedWithDelay)
                {
                    networkStartedWithDelay = true;
                    await Session.WaitAsync();
                    return;
                }

                await UserLegal.TryToGetLegal();
                await Session.OpenConnectionAsync();
                await InitializeSocialNetworks();
            }
            else
            {
                switch (loginResult.ErrorCode)
                {
                    case LoginConstants.DevicesOverload:
                        Session.OnSessionOpenFailureDevicesOverload();
                        break;
                    default:
                        Session.OnSessionOpenFailure();
                        break;
                }
            }
        }

        /// <summary>
        /// Skips all work if the manager is already initialized, so friends are initialized only
        /// together with a fresh social manager initialization.
        /// </summary>
        private async Task InitializeSocialNetworks()
        {
            if (!SocialManager.IsInitialized)
            {
                await SocialManager.InitializeAsync();
                FriendsManager.Initialize();
            }
        }

        /// <summary>
        /// Every auto-login network finishes initializing before any login starts. Both loops await
        /// one network at a time, in list order.
        /// </summary>
        private async Task AutoLoginToSocialNetworks()
        {
            var networks = new List<SocialNetwork>(SocialManager.Networks);
            networks = networks.FindAll(network => network.AutoLogin);

            foreach (var network in networks)
            {
                await network.InitializeAsync();
            }

            foreach (var network in networks)
            {
                await network.LoginAsync();
            }
        }
        #endregion
    }
}
