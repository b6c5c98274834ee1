/*
 * Tries to skip the lock on a sport-resource shop item. Execute is async void, so it returns to
 * the command framework at the await. The view model is updated later, when the skip finishes.
 */
using System;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data.PlayerProfile;
using GalraLio.MyGym.Logic.Achievements;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.Logic.Rewards.Types;
using GalraLio.MyGym.Logic.Shop;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.WindowTypes;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.MyGym.View.UI.Windows.Locks;
using GalraLio.Utils;
using strange.extensions.command.impl;
using UnityEngine;
using System.Runtime.CompilerServices;

namespace GalraLio.MyGym.Core.Strange.Commands.Shop {
    public class TryToSkipSportResourceCommand : Command {
        [Inject] public SportResourcesShopItemViewModel ViewModel { get; set; }

        public override async void Execute() {
            var item = ViewModel.Data;
            var authorized = await item.TrySkipAsync();
            // Only a Skipped result clears the lock; any other result leaves the view model
            // unchanged.
            if ( authorized == SkipResult.Skipped) {
                ViewModel.Lock = new NoLock();
            }
        }
    }
}
