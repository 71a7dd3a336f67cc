using System;
using System.Collections.Generic;
using System.Linq;
using Shop;
using ItemInfo = Shop.Shop.ItemInfo;

namespace Shop.IAP
{
    public static class IAPManager
    {

        static IIAPController _delegate;

        static IAPManager()
        {
            _delegate = ChooseController();
            _delegate.OnPurchaseEnded += PurchaseHandler;
            _delegate.OnStartRestoring += NotifyOnStartRestoring;
        }

        public static event Action<List<ItemInfo>> OnItemsFetched;
        public static event Action<IAPInfo> OnPurchaseSuccesfull;
        public static event Action<IAPInfo> OnPurchaseFailed;  
        public static event Action OnStartRestoring; 

        private static void NotifyOnStartRestoring()
        {
            if (OnStartRestoring != null)
                OnStartRestoring();
        }

        static IIAPController ChooseController()
        {
#if UNITY_EDITOR
            return new EditorIAPController();
#elif UNITY_ANDROID
               return new AndroidIAPController();
#else
            return new EditorIAPController();
#endif
        }


        /// <summary>
        /// Fetches the IAP from services
        /// </summary>
        /// <param name="items"></param>
        public static void Fetch(List<ItemInfo> items)
        {
            Dictionary<string, ItemInfo> itemsMap = Map(items);
            _delegate.OnIapFetched += (products) =>
            {
                if (products == null)
                {
                    Completed(items);
                    return;
                } 

                foreach (var iap in products)
                {
                     itemsMap[iap.ProductIdentifier].IAPInfo = iap;
                }

                Completed(Flat(itemsMap));
            };

            _delegate.Init(new List<string>(itemsMap.Keys));
        }

        public static void Buy( IAPInfo iap)
        {
            _delegate.Purchase(iap);
        }

        public static void RestorePurchaces()
        {
            _delegate.RestorePurchases();
        }

        static void PurchaseHandler(PurchaseStatus status)
        {
            if (status.IsSuccesfull)
            {
                if (OnPurchaseSuccesfull != null)
                    OnPurchaseSuccesfull(status.IAP);
            }
            else
            {
                if (OnPurchaseFailed != null)
                    OnPurchaseFailed(status.IAP);
            }
        }


        static void Completed(List<ItemInfo> items)
        {
            if (OnItemsFetched != null)
                OnItemsFetched(items);
        }

        static Dictionary<string, ItemInfo> Map(List<ItemInfo> items)
        {
            Dictionary<string, ItemInfo> result = new Dictionary<string, ItemInfo>();
            foreach (var i in items)
            {
                result[i.IapID] = i;
            }
            return result;
        }

        static List<ItemInfo> Flat(Dictionary<string, ItemInfo> items)
        {
            List<ItemInfo> result = new List<ItemInfo>();
            foreach (var i in items.Values)
            {
                result.Add(i);
            }
            return result;
        }

    }
}
