using System;
using System.Collections.Generic;

namespace Shop.IAP
{
    /// <summary>
    /// The store behind IAPManager. OnIapFetched gets null when the store cannot be reached.
    /// </summary>
    public interface IIAPController
    {
        event Action<List<IAPInfo>> OnIapFetched;
        event Action<PurchaseStatus> OnPurchaseEnded;
        event Action OnStartRestoring;

        void Init(List<string> iaps);
        void Purchase(IAPInfo iap);
        void RestorePurchases();
    }
}
