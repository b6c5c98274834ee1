/*
 * Builds the display data for a room-unlock popup in one of two modes. The resources constructor
 * computes how many fitbucks would cover whatever the player still lacks, given the cost type and
 * the profile's coins and storage. The timer constructor takes a skippable wait and shows its skip
 * cost when one applies. All values are fixed at construction and are read by the unlock window's
 * view model.
 */
using System;
using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Presentation.Providers;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.Quests
{
    public class GymUnlockViewData
    {
        public GymUnlockViewDataType ShowType { get; }

        public Cost UnlockCost { get; }

        public IPlayerProfileInteractionProvider PlayerProfile { get; }

        /// <summary>
        /// Resources mode. The shortfall is computed per cost type and shown as a fitbucks price,
        /// visible only when the profile cannot cover the cost.
        /// </summary>
        public GymUnlockViewData(RoomType roomName, string title, string message, Cost unlockCost,
            IPlayerProfileInteractionProvider profile)
        {
            RoomName = roomName;
            Title = title;
            MessageText = message;
            ShowType = GymUnlockViewDataType.Resources;
            PlayerProfile = profile;
            UnlockCost = unlockCost;
            // This single affordability check drives the coins and bucks cases and the final
            // visibility flags.
            var hasEnoughMoney = profile.CanSpend(unlockCost.ToItemPrice());
            var priceNeeded = 0;
            switch (unlockCost.type)
            {
                case Cost.CostType.None:
                    break;
                case Cost.CostType.CoinsOnly:
                    // Only the missing coins are converted. For example, a cost of 500 with 300
                    // held converts 200 coins.
                    if (!hasEnoughMoney) priceNeeded += CurrencyExchange.CoinsToFitBucks(unlockCost.value - profile.coins);
                    break;
                case Cost.CostType.BucksOnly:
                    // Adds the whole bucks value of the cost, not only the missing part.
                    if (!hasEnoughMoney) priceNeeded += unlockCost.value;
                    break;
                case Cost.CostType.ResourcesOnly:
                    // Each resource's shortfall is clamped at zero, so surplus stock never offsets
                    // another resource. Needing 5 of a resource while holding 3 adds 2 times that
                    // resource's fitbucks price.
                    priceNeeded += unlockCost.resources
                        .Select(resource =>
                            new
                            {
                                resource,
                                needMoreCount = Mathf.Max(
                                    0, resource.Value - profile.storage.GetResourcesCount(resource.Key))
                            })
                        .Where(a => a.needMoreCount != 0)
                        .Sum(a => CurrencyExchange.PriceInFitbucks(a.resource.Key) * a.needMoreCount);
                    break;
                case Cost.CostType.ResourcesAndCoins:
                    priceNeeded += unlockCost.resources
                        .Select(resource =>
                            new
                            {
                                resource,
                                needMoreCount = Mathf.Max(
                                    0, resource.Value - profile.storage.GetResourcesCount(resource.Key))
                            })
                        .Where(a => a.needMoreCount != 0)
                        .Sum(a => CurrencyExchange.PriceInFitbucks(a.resource.Key) * a.needMoreCount);
                    // Compares coins directly rather than using hasEnoughMoney, so a coin
                    // shortfall adds to the resource shortfall independently.
                    if (profile.coins < unlockCost.value)
                        priceNeeded += CurrencyExchange.CoinsToFitBucks(unlockCost.value - profile.coins);
                    break;
                default:
                    // An unlisted cost type fails construction instead of showing a zero price.
                    throw new ArgumentOutOfRangeException();
            }

            PriceText = priceNeeded.ToString();
            // The price and bucks icon show together, only when the cost is not affordable. The
            // unlock text is always shown in this mode.
            PriceTextActive = !hasEnoughMoney;
            ButtonBucksIconActive = !hasEnoughMoney;
            UnlockTextActive = true;
        }

        /// <summary>
        /// Timer mode. Cost, profile and the unlock-text flag keep their defaults (null and false).
        /// </summary>
        public GymUnlockViewData(RoomType roomName, string title, string message, ISkippable skippable)
        {
            RoomName = roomName;
            Title = title;
            MessageText = message;
            ShowType = GymUnlockViewDataType.Timer;
            Skippable = skippable;

            // Unless skipping is allowed with a non-null cost, the price text stays null and both
            // flags stay false.
            if (skippable.SkipMode != SkipMode.CostOrFree) return;
            if (skippable.SkipCost == null) return;

            PriceText = skippable.SkipCost.ToString();
            PriceTextActive = true;
            ButtonBucksIconActive = true;
        }

        public enum GymUnlockViewDataType
        {
            Timer,
            Resources
        }

        public RoomType RoomName { get; }

        public string Title { get; }

        public string MessageText { get; }

        public string PriceText { get; }

        public bool PriceTextActive { get; }

        public bool ButtonBucksIconActive { get; }

        public bool UnlockTextActive { get; }

        public ISkippable Skippable { get; }
    }
}
