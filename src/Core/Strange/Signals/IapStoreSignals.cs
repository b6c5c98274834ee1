/*
 * Purchasing signals. Store initialization reports a bool, and a failed purchase carries the Unity
 * IAP Product with its PurchaseFailureReason.
 */
using strange.extensions.signal.impl;
using UnityEngine.Purchasing;

namespace GalraLio.MyGym.Core.Strange.Signals
{
    public class IapStoreInitComplete : Signal<bool>
    {
        
    }
    public class PurchaseFailed : Signal<Product, PurchaseFailureReason>
    {
    }
}
