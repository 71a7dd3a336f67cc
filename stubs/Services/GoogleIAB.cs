// Stand-in for the Google Play billing plugin: billing is always supported, every product has the
// same price, and a purchase goes unpaid unless a test switches GoogleIAB.PaidForTests on. The
// store's purchases are kept in a file in the device's data folder.
// Answers come back through GoogleIABManager's events, as in the real event-driven flow.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Prime31
{
    public class GoogleSkuInfo
    {
        public string productId;
        public string title;
        public string price;
        public long priceAmountMicros;
        public string priceCurrencyCode;
    }

    public class GooglePurchase
    {
        public string productId;
    }

    public static class GoogleIAB
    {
        private const string Price = "$0.99";
        private const long PriceAmountMicros = 990000;
        private const string PriceCurrencyCode = "USD";
        // Google Play's response code for a purchase the user did not complete.
        private const int ResponseUserCanceled = 1;

        /// <summary>
        /// Host side, for tests only: when true, purchaseProduct succeeds. Nothing in the game sets it.
        /// </summary>
        public static bool PaidForTests;

        private static string PurchasesFile
        {
            get { return Path.Combine(Application.persistentDataPath, "GooglePlayPurchases.txt"); }
        }

        private static List<GooglePurchase> Purchases()
        {
            var ids = File.Exists(PurchasesFile) ? File.ReadAllLines(PurchasesFile) : new string[0];
            return ids.Select(id => new GooglePurchase { productId = id }).ToList();
        }

        public static void init(string publicKey)
        {
            Debug.Log("GoogleIAB: billing is supported");
            GoogleIABManager.OnBillingSupported();
        }

        public static void queryInventory(string[] skus)
        {
            var products = new List<GoogleSkuInfo>();
            foreach (var sku in skus)
            {
                var info = new GoogleSkuInfo();
                info.productId = sku;
                info.title = sku;
                info.price = Price;
                info.priceAmountMicros = PriceAmountMicros;
                info.priceCurrencyCode = PriceCurrencyCode;
                products.Add(info);
            }
            GoogleIABManager.OnQueryInventorySucceeded(Purchases(), products);
        }

        public static void purchaseProduct(string sku)
        {
            if (!PaidForTests)
            {
                Debug.Log(string.Format("GoogleIAB: purchase of {0} not paid", sku));
                GoogleIABManager.OnPurchaseFailed("Purchase not paid", ResponseUserCanceled);
                return;
            }
            var purchase = new GooglePurchase();
            purchase.productId = sku;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.AppendAllLines(PurchasesFile, new[] { sku });
            Debug.Log(string.Format("GoogleIAB: purchase of {0} paid", sku));
            GoogleIABManager.OnPurchaseSucceeded(purchase);
        }
    }

    public static class GoogleIABManager
    {
        public static event Action billingSupportedEvent;
        // Never raised here: billing is always supported and every inventory query answers.
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;

        internal static void OnBillingSupported()
        {
            if (billingSupportedEvent != null)
                billingSupportedEvent();
        }

        internal static void OnQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> products)
        {
            if (queryInventorySucceededEvent != null)
                queryInventorySucceededEvent(purchases, products);
        }

        internal static void OnPurchaseSucceeded(GooglePurchase purchase)
        {
            if (purchaseSucceededEvent != null)
                purchaseSucceededEvent(purchase);
        }

        internal static void OnPurchaseFailed(string error, int response)
        {
            if (purchaseFailedEvent != null)
                purchaseFailedEvent(error, response);
        }
    }
}
