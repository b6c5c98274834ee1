/*
 * Collects the social networks supplied by the injected provider, injects each one's dependencies
 * and initializes them one after another. It then answers lookups by concrete type, by network
 * type, or by a predicate combined with login state. The list is filled synchronously before the
 * first await, so lookups made while initialization is still running already see every network.
 * IsInitialized turns true only after the last InitializeAsync has finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.injector.api;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.PlatformSpecific;
using GalraLio.MyGym.Core.Social.Networks;
using UnityEngine;

namespace GalraLio.MyGym.Core.Social
{
    /// <summary>
    /// Holds the platform's social networks and answers lookups over them.
    /// </summary>
    public class SocialManager : ISocialManager
    {
        [Inject]
        public ISocialNetworksProvider SocialNetworksProvider { get; set; }

        [Inject]
        public IInjectionBinder Binder { get; set; }

        [Inject]
        public IServerApi ServerApi { get; set; }

        /// <summary>
        /// Filled once in Initialize and never cleared; every lookup returns matches in provider
        /// order, and the first match wins.
        /// </summary>
        private readonly List<SocialNetwork> networks = new List<SocialNetwork>();

        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Registers the networks the platform offers, each injected, once the manager is built,
        /// then initializes them (each is signed out until the player signs in).
        /// </summary>
        [PostConstruct]
        public async void Initialize()
        {
            foreach (var network in SocialNetworksProvider.Networks)
            {
                Binder.injector.Inject(network);
                networks.Add(network);
            }

            // Networks are initialized in sequence, each awaited before the next starts; because
            // the method is async void, an exception from InitializeAsync is not returned to any
            // caller and leaves IsInitialized false.
            foreach (var network in networks)
            {
                await network.InitializeAsync();
            }

            IsInitialized = true;
        }

        public SocialNetwork Get<T>() where T : SocialNetwork
        {
            // Returns null when no registered network is a T.
            return networks.FirstOrDefault(network => network is T);
        }

        public List<SocialNetwork> GetAll(Predicate<SocialNetwork> rule, bool onlyLoggedIn = true)
        {
            // With onlyLoggedIn (the default), a network must be LoggedInAndSynced before the rule
            // is even called; the result is a new list, empty when nothing matches.
            return networks
                .Where(network => !onlyLoggedIn || network.State == SocialNetworkState.LoggedInAndSynced)
                .Where(network => rule(network))
                .ToList();
        }

        public List<SocialNetwork> GetAll()
        {
            // Returns a copy, so callers can change the result without touching the manager's
            // list.
            return networks.ToList();
        }

        public void SignOutEveryWhere()
        {
            foreach (var network in networks)
            {
                network.SignOut();
            }
        }

        public SocialNetwork Get(SocialNetworkType type)
        {
            return networks.FirstOrDefault(network => network.Type == type);
        }
    }
}
