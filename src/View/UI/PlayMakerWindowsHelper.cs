/*
 * Maps PlayMakerWindowType enum values to WindowType instances through a fixed dictionary and
 * exposes two extension methods over it. Is compares the mapped instance with a given WindowType
 * using Equals. ToRealType returns the mapped instance, or throws when the value has no entry.
 */
using System;
using System.Collections.Generic;
using GalraLio.MyGym.View.UI.WindowTypes;

namespace GalraLio.MyGym.View.UI
{
    public static class PlayMakerWindowsHelper
    {
        /// <summary>
        /// Each mapped value has one shared instance, so ToRealType returns the same object on
        /// every call.
        /// </summary>
        private static readonly Dictionary<PlayMakerWindowType, WindowType> map = new Dictionary<PlayMakerWindowType, WindowType>
        {
            { PlayMakerWindowType.Shop, new WindowTypes.Shop() },
            { PlayMakerWindowType.DailyQuests, new DailyQuests() },
            { PlayMakerWindowType.XShop, new XShop() },
            { PlayMakerWindowType.FriendsList, new FriendsList() },
            { PlayMakerWindowType.SportsmenAgency, new SportsmenAgency() },
            { PlayMakerWindowType.LinaModalHint, new LinaModalHint() },
            { PlayMakerWindowType.LinaHint, new LinaHint() },
            { PlayMakerWindowType.WheelOfFortneView, new WheelOfFortneView() },
            { PlayMakerWindowType.Welcome, new Welcome() },
            { PlayMakerWindowType.Bank, new Bank() },
            { PlayMakerWindowType.HQ, new HQ() },
            { PlayMakerWindowType.Trainers, new WindowTypes.Trainers() },
            { PlayMakerWindowType.BuyWithResources, new BuyWithResources() },
        };

        public static bool Is(this PlayMakerWindowType pmwt, WindowType wt)
        {
            // An unmapped value yields false instead of throwing.
            if (!map.TryGetValue(pmwt, out var pmwtRealValue))
            {
                return false;
            }

            return pmwtRealValue.Equals(wt);
        }

        public static WindowType ToRealType(this PlayMakerWindowType pmwt)
        {
            if (!map.TryGetValue(pmwt, out var pmwtRealValue))
            {
                // Unlike Is, this method treats an unmapped value as an error.
                throw new Exception($"Can not infer IWindowType from PlayMakerWindowType. Did you forget to add it to {nameof(PlayMakerWindowsHelper)}'s map?");
            }
            
            return pmwtRealValue;
        }
    }
}
