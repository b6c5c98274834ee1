/*
 * Gives every window type an explicit number, so its value stays fixed whatever the order of the
 * members. The numbers run from 0 to 56 without gaps, and Other stands apart at 100.
 */
namespace GalraLio.MyGym.View.UI
{
    public enum PlayMakerWindowType
    {
        /// <summary>
        /// None is 0, so it is the value of any field of this enum that has not been assigned.
        /// </summary>
        None = 0,
        Shop = 1,
        Settings = 2,
        PopUp = 3,
        ConfirmWithBucks = 4,
        HUD = 5,
        OldDailyQuests = 6,
        DailyBonus = 7,
        VisitorQuests = 8,
        LevelUp = 9,
        TutorialMsg = 10,

        TutorialMsgModal = 11,
        Storage = 12,
        BuyWithResources = 13,
        SportShop = 14,
        SportsmansList = 15,
        SportLaneQuest = 16,
        SportsmenAgency = 17,
        SportTimeQuest = 18,
        SportsmanTraining = 19,
        GymUnlock = 20,

        ShopUltimate = 21,

        RateUs = 22,
        Tooltip = 23,
        FriendsList = 24,

        Promo = 25,

        RankAchievements = 26,
        RankLvlUp = 27,
        StyleWindow = 28,
        UpgradeEquipment = 29,

        HQ = 30,

        SportClubLocked = 31,
        JuiceBarLocked = 32,
        MakeJuice = 33,

        SportAgencyLocked = 34,

        Trainers = 35,
        TrainersInfoView = 36,

        WheelOfFortneView = 37,

        XShop = 38,
        Leaderboard = 39,
        Bank = 40,

        BeachLocked = 41,
        StadiumLocked = 42,

        SpecialOffers = 43,
        SantaWindow = 44,

        ChristmasGiftWindow = 45,
        ChristmasGiftsWarning = 46,
        ChristmasGiftsLocked = 47,

        ChristmasMerryChristmas = 48,

        LinaHint = 49,
        LinaModalHint = 50,

        Welcome = 51,

        /// <summary>
        /// DailyQuests has its own number, separate from OldDailyQuests at 6.
        /// </summary>
        DailyQuests = 52,

        InApp = 53,

        GymCustomize = 54,

        ModalDialog = 55,

        BuyWithBucks = 56,

        /// <summary>
        /// New types numbered after 56 do not collide with Other until they reach 100.
        /// </summary>
        Other = 100
    }
}
