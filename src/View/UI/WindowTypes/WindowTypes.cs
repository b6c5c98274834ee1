namespace GalraLio.MyGym.View.UI.WindowTypes
{
    // One class per kind of window; see WindowType.
    /// <summary>The bank.</summary>
    public class Bank : WindowType { }

    /// <summary>The beach is locked.</summary>
    public class BeachLocked : WindowType { }

    /// <summary>Buying with bucks.</summary>
    public class BuyWithBucks : WindowType { }

    /// <summary>Buying with resources.</summary>
    public class BuyWithResources : WindowType { }

    /// <summary>Unpacking Christmas gifts.</summary>
    public class ChristmasGift : WindowType { }

    /// <summary>Christmas gifts are locked.</summary>
    public class ChristmasGiftsLocked : WindowType { }

    /// <summary>A Christmas gifts warning.</summary>
    public class ChristmasGiftsWarning : WindowType { }

    /// <summary>The merry Christmas window.</summary>
    public class ChristmasMerryChristmas : WindowType { }

    /// <summary>The dialog offering to pay a shortage with bucks.</summary>
    public class ConfirmWithBucks : WindowType { }

    /// <summary>The daily bonus.</summary>
    public class DailyBonus : WindowType { }

    /// <summary>The daily quests.</summary>
    public class DailyQuests : WindowType { }

    /// <summary>The friends list.</summary>
    public class FriendsList : WindowType { }

    /// <summary>The gym customize window.</summary>
    public class GymCustomize : WindowType { }

    /// <summary>The headquarters hub.</summary>
    public class HQ : WindowType { }

    /// <summary>A successful in-app purchase.</summary>
    public class InApp : WindowType { }

    /// <summary>The juice bar is locked.</summary>
    public class JuiceBarLocked : WindowType { }

    /// <summary>The leaderboard.</summary>
    public class Leaderboard : WindowType { }

    /// <summary>The personal data consent.</summary>
    public class LegalConsent : WindowType { }

    /// <summary>The level-up window.</summary>
    public class LevelUp : WindowType { }

    /// <summary>A tutorial hint.</summary>
    public class LinaHint : WindowType { }

    /// <summary>A modal tutorial hint.</summary>
    public class LinaModalHint : WindowType { }

    /// <summary>The juice making window.</summary>
    public class MakeJuice : WindowType { }

    /// <summary>A modal dialog.</summary>
    public class ModalDialog : WindowType { }

    /// <summary>The news.</summary>
    public class NewsWindowType : WindowType { }

    /// <summary>The state with no window open.</summary>
    public class NoWindow : WindowType { }

    /// <summary>A view under GUIRoot that the window manager does not switch.</summary>
    public class OtherWindowType : WindowType { }

    /// <summary>The confirm dialog (ConfirmWnd).</summary>
    public class PopUp : WindowType { }

    /// <summary>The rank achievements.</summary>
    public class RankAchievements : WindowType { }

    /// <summary>A rank-up.</summary>
    public class RankLvlUp : WindowType { }

    /// <summary>The rate-us request.</summary>
    public class RateUs : WindowType { }

    /// <summary>Santa's window.</summary>
    public class Santa : WindowType { }

    /// <summary>The settings.</summary>
    public class Settings : WindowType { }

    /// <summary>The shop as PlayMaker names it.</summary>
    public class Shop : WindowType { }

    /// <summary>The special offers.</summary>
    public class SpecialOffers : WindowType { }

    /// <summary>The sport agency is locked.</summary>
    public class SportAgencyLocked : WindowType { }

    /// <summary>The sport club is locked.</summary>
    public class SportClubLocked : WindowType { }

    /// <summary>The sport lane quests.</summary>
    public class SportLaneQuest : WindowType { }

    /// <summary>A sportsman's training.</summary>
    public class SportsmanTraining : WindowType { }

    /// <summary>The sport club members list.</summary>
    public class SportsmansList : WindowType { }

    /// <summary>The sport agency.</summary>
    public class SportsmenAgency : WindowType { }

    /// <summary>The storage.</summary>
    public class Storage : WindowType { }

    /// <summary>The gym style.</summary>
    public class Style : WindowType { }

    /// <summary>The terms of use.</summary>
    public class TermsOfUse : WindowType { }

    /// <summary>The trainers list.</summary>
    public class Trainers : WindowType { }

    /// <summary>A trainer's details.</summary>
    public class TrainersInfoView : WindowType { }

    /// <summary>A tutorial message.</summary>
    public class TutorialMsg : WindowType { }

    /// <summary>Unlocking a zone.</summary>
    public class Unlock : WindowType { }

    /// <summary>Upgrading equipment.</summary>
    public class UpgradeEquipment : WindowType { }

    /// <summary>The visitor quests list.</summary>
    public class VisitorQuests : WindowType { }

    /// <summary>The tutorial welcome window.</summary>
    public class Welcome : WindowType { }

    /// <summary>The wheel of fortune.</summary>
    public class WheelOfFortneView : WindowType { }

    /// <summary>The shop.</summary>
    public class XShop : WindowType { }
}
