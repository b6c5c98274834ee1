using UnityEngine.Purchasing.Security;

namespace GalraLio.MyGym.Core.IAP
{
	/// <summary>
	/// Checks a store receipt on the device and returns the purchases it holds; throws
	/// IAPSecurityException for a receipt that does not check out.
	/// </summary>
	internal interface IValidator
	{
		IPurchaseReceipt[] Validate(string receipt);
	}
}
