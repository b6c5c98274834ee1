using System.Threading.Tasks;
using UnityEngine.Purchasing;

namespace GalraLio.MyGym.Core.IAP
{
	/// <summary>
	/// Grants a verified store purchase. True confirms the purchase with the store; false leaves it
	/// pending.
	/// </summary>
	public interface IPurchaseProcessor
	{
		Task<bool> ProcessInAppPurchase(Product product, string storeId);
	}
}
