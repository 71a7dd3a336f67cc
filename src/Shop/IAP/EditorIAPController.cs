using System.Collections.Generic;
using UnityEngine;
using System;


namespace Shop.IAP
{
    public class EditorIAPController : IIAPController
    {
        public event Action<List<IAPInfo>> OnIapFetched;
        public event Action<PurchaseStatus> OnPurchaseEnded;
        public event Action OnStartRestoring;
        List<IAPInfo> _iaps;
        public EditorIAPController()
        {
            _iaps = new List<IAPInfo>();
        }

        public void Init(List<string> iaps)
        {
            _iaps = new List<IAPInfo>();
            foreach (var iap in iaps)
            {
                _iaps.Add(new IAPInfo(iap, string.Format("EditorIAP: {0}", iap), "0", "$0.00"));
            }

            // OnIapFetched is raised inside Init itself, so handlers must be attached before Init
            // is called.
            if (OnIapFetched != null)
                OnIapFetched(_iaps);
        }

        public void Purchase(IAPInfo iap)
        {
            // IAPInfo does not override Equals, so Contains matches only the same instances handed
            // out by Init. A null iap raises nothing.
            if (OnPurchaseEnded != null && iap != null)
                    OnPurchaseEnded(new PurchaseStatus(_iaps.Contains(iap), iap));
        }

        public void RestorePurchases()
        {
            foreach (var iap in _iaps)
                Purchase(iap);

            if (OnStartRestoring != null)
                OnStartRestoring();
        }
    }
}
