using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.View.UI
{
    /// <summary>
    /// Raised with the new level when the player levels up.
    /// </summary>
    public delegate void LevelUpEvent(int level);

    /// <summary>
    /// What presenters and views use of the player profile presenter: level, balances, the storage
    /// and paying.
    /// </summary>
    public interface IPlayerProfileInteractionProvider
    {
        event LevelUpEvent onLevelUp;

        int level { get; }

        int experience { get; }

        Cost levelUpReward { get; }

        int coins { get; }

        int fitBucks { get; }

        /// <summary>
        /// Null in a visited gym.
        /// </summary>
        IStorage storage { get; }

        bool CanSpend(ItemPrice cost);

        bool SpendMoney(ItemPrice cost, MoneyInfo info, bool spendBucksIfNecessary);

        /// <summary>
        /// What is missing to pay the price; null when nothing is.
        /// </summary>
        ItemPrice GetShortageCost(ItemPrice cost);

        /// <summary>
        /// Tells the player the storage is full and offers its upgrade; with showManagerUpgrade
        /// the notice comes first, otherwise the upgrade offer opens at once.
        /// </summary>
        void WarnStorageIsFull(bool showManagerUpgrade = true);
    }
}
