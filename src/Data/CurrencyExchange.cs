/*
 * Prices resources and coins in fit bucks from the data tables; a failed resource lookup logs an
 * error and returns 0.
 */
using GalraLio.MyGym.Logic.Storables;
using UnityEngine;

namespace GalraLio.MyGym.Data
{
	public static class CurrencyExchange
	{
		public static int PriceInFitbucks(this StorableType resourceType)
		{
			try
			{
				PlayerProfile.ResourceShopInfo resourceShopInfo = DataTables.instance.resourceShop[resourceType.Id];
				return resourceShopInfo.bucks;
			}
			catch
			{
				Debug.LogError("Cost : no price for resource");
			}
			return 0;
		}

		public static int CoinsToFitBucks(int coins)
		{
			// Rounds up: at a rate of 0.01, 150 coins is 1.5 and becomes 2.
			return Mathf.CeilToInt((float)coins * DataTables.instance.balanceData.Costs.coinsToBucksRate);
		}
	}
}
