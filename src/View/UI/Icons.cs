/*
 * Gives shared sprites by loading them from Resources on every property read. The path is
 * UI/Icons/<group>/<name>, and both parts come from nameof of the nested class and the property.
 * Renaming a class or a property therefore changes the asset path it looks up. Nothing is cached,
 * so each read calls Resources.Load again.
 */
using GalraLio.MyGym.Logic.Currencies;
using UnityEngine;

namespace GalraLio.MyGym.View.UI
{
    /// <summary>
    /// Common sprites by name, loaded from Resources under UI/Icons/&lt;group&gt;/&lt;name&gt;.
    /// </summary>
    public static class Icons
    {
        private static Sprite Load(string group, string name)
        {
            // Resources.Load gives null when no Sprite is found at the path, so a missing asset
            // shows up as a null sprite, not as an error.
            return Resources.Load<Sprite>($"UI/Icons/{group}/{name}");
        }

        public static class General
        {
            /// <summary>
            /// For example, this reads the asset at UI/Icons/General/SpecialOffer.
            /// </summary>
            public static Sprite SpecialOffer => Load(nameof(General), nameof(SpecialOffer));
            public static Sprite LoadingFloor => Load(nameof(General), nameof(LoadingFloor));
            public static Sprite AnyExercise => Load(nameof(General), nameof(AnyExercise));
            public static Sprite NullSprite => Load(nameof(General), nameof(NullSprite));
            public static Sprite Warning => Load(nameof(General), nameof(Warning));
            public static Sprite DefaultAvatar => Load(nameof(General), nameof(DefaultAvatar));
            public static Sprite DailyBonus => Load(nameof(General), nameof(DailyBonus));
            public static Sprite VideoAd => Load(nameof(General), nameof(VideoAd));
        }

        /// <summary>
        /// Signs shown over the zones of the city view.
        /// </summary>
        public static class GlobalView
        {
            public static Sprite NewClient => Load(nameof(GlobalView), nameof(NewClient));
            public static Sprite TrainerWorkComplete => Load(nameof(GlobalView), nameof(TrainerWorkComplete));
            /// <summary>
            /// The property name is used as spelled, so the asset must be named
            /// AthletRewardAvailable exactly.
            /// </summary>
            public static Sprite AthletRewardAvailable => Load(nameof(GlobalView), nameof(AthletRewardAvailable));
            public static Sprite CoinsRewardAvailable => Load(nameof(GlobalView), nameof(CoinsRewardAvailable));
            public static Sprite BrokenEquipment => Load(nameof(GlobalView), nameof(BrokenEquipment));
            public static Sprite LaneQuestsAvailable => Load(nameof(GlobalView), nameof(LaneQuestsAvailable));
            public static Sprite BoxingRoomIcon => Load(nameof(GlobalView), nameof(BoxingRoomIcon));
            public static Sprite TennisRoomIcon => Load(nameof(GlobalView), nameof(TennisRoomIcon));
            public static Sprite GotAchievements => Load(nameof(GlobalView), nameof(GotAchievements));
        }

        public static class Currencies
        {
            /// <summary>
            /// The icon is named after the currency, e.g. UI/Icons/Currencies/FitBucks.
            /// </summary>
            public static Sprite IconByType(CurrencyType type)
            {
                // This uses the enum member's name, so renaming a CurrencyType member also
                // requires renaming its sprite. A value that is not a defined member gives its
                // number as the name.
                return Load(nameof(Currencies), type.ToString());
            }
        }
    }
}
