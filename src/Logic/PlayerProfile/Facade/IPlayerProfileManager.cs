/*
 * Declares the player profile operations that other game logic calls: it exposes level, experience
 * and fit points, and has methods that grant resources, check a price against balances, spend it
 * and report shortages. In the base implementation, GetPriceShortage and GetAvailableAmounts only
 * read the wallet and the storage.
 */
using System.Threading.Tasks;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.PlayerProfile;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Logic.PlayerProfile
{
	public interface IPlayerProfileManager
	{
		#region Propeties

		int level { get; }
		Cost levelUpReward { get; }

		int experience { get; }
		ExperienceLevels expLevels { get; }

		int fitPoints { get; }

		bool wasFBConnected { get; set; }

		void AddResource(StorableType type, int value, MoneyInfo info, bool force);
		void AddPriceAsReward(ItemPrice price, MoneyInfo info, bool forceResourceAdd, bool fx = false);
		void AddExperience(int exp);
		void AddFitPoints(int points);
		int GetFitPointsCount();

		bool SpendMoney(ItemPrice price, MoneyInfo info, bool spendBucksIfNecessary = false);

		ItemPrice GetPriceShortage(ItemPrice price);

		ItemPrice GetAvailableAmounts(ItemPrice price);
		bool CanSpend(ItemPrice price, bool forceFitBucks = false);

		MyGym.Core.Advertisements.AdvertisementsData adverticementsData { get; }

		/// <summary>
		/// Tells the player the price cannot be paid (useFitbucks: with conversion allowed).
		/// </summary>
		void SendNotEnoughMoneyEvent(ItemPrice price, bool useFitbucks);


		/// <summary>
		/// The base implementation of this purchase completes at once with false.
		/// </summary>
		Task<bool> PurchaseInAppTransactionAsync(InAppItem itemToPurchase);
		#endregion

	}
}
