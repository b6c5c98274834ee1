/*
 * Opens the buy-with-resources window for a cost and works out how many bucks would cover whatever
 * the player lacks. It returns the window, or null after logging when the cost type includes no
 * resources. The helper only binds buyCallback to the buy button and charges nothing itself.
 */
using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Presentation.Providers;
using GalraLio.MyGym.View.UI;
using UnityEngine;
using GalraLio.MyGym.View.UI.Base;

namespace GalraLio.MyGym.Presentation.Helpers {
    public static class PresentationBuyHelper {
        public static BuyWithResourcesView BuyWithResources(GUIRoot gui, IPlayerProfileInteractionProvider playerProfile, Cost cost, System.Action buyCallback)
        {
            if (cost.type != Cost.CostType.ResourcesAndCoins && cost.type != Cost.CostType.ResourcesOnly) {
                Debug.LogError("BuyWithResources wrong cost type");
                return null;
            }

            var storage = playerProfile.storage;

            // True when the cost includes a coin amount. Only then can a coin shortfall add bucks.
            var bBuyResources = cost.value > 0;

            var buyWithResources = gui.buyWithResources;

            buyWithResources.costView.Mediator.SetView(cost, playerProfile);
            buyWithResources.Show();

            buyWithResources.genericView.SetButtonCallback("btnBuy", buyCallback);

            // A coin shortfall is counted only for ResourcesAndCoins costs. For example, a cost of
            // 500 against 300 coins leaves 200 coins to convert with CoinsToFitBucks.
            var coinsNeeded = 0;
            // if we have resource cost and money then calculate.
            if (cost.type == Cost.CostType.ResourcesAndCoins && cost.value > playerProfile.coins)
                coinsNeeded = cost.value - playerProfile.coins;

            var extraPriceByBucks = 0;
            var extraPriceTotal = 0; // final price which will returned

            if (bBuyResources && coinsNeeded > 0) {
                int intentBucks = CurrencyExchange.CoinsToFitBucks(coinsNeeded);
                extraPriceByBucks += intentBucks;
            }

            extraPriceTotal = extraPriceByBucks;
            // Each resource short in storage adds its unit price times the shortfall: needing 5
            // while holding 2 adds three units' price. Resources fully in stock add nothing.
            extraPriceTotal += (from res in cost.resources
                                let resNeeded = res.Value
                                let resInStorage = storage.GetResourcesCount(res.Key)
                                let priceOn = resNeeded > resInStorage
                                where priceOn
                                select CurrencyExchange.PriceInFitbucks(res.Key) * (resNeeded - resInStorage))
                .Sum();

            buyWithResources.priceTotal = extraPriceTotal;
            // Turns on the extra-price display whenever anything is short.
            buyWithResources.extraPriceOn = extraPriceTotal > 0;

            return buyWithResources;
        }
    }
}
