/*
 * Wraps the Prime31 Google Play billing plugin behind IIAPController. The constructor subscribes
 * to the plugin's static events. Init stores the product ids and starts billing. Once billing is
 * reported supported, an inventory query runs. Its result is turned into IAPInfo objects, cached
 * by id and raised through OnIapFetched; any failure on the way raises it with null instead.
 * Purchases and restores go through the same plugin events. A restore re-queries inventory and
 * replays each owned purchase as a successful purchase.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Prime31;
using Shop.IAP;

public class AndroidIAPController : IIAPController
{
    public event Action<List<IAPInfo>> OnIapFetched;
    public event Action<PurchaseStatus> OnPurchaseEnded;
    public event Action OnStartRestoring;

    private Dictionary<string, IAPInfo> _products;
    string[] _iaps;
    /// <summary>
    /// Set only when billing is reported supported; RestorePurchases sends a query only while it is
    /// true.
    /// </summary>
    bool isWork = false; 

    public AndroidIAPController ()
    {
		GoogleIABManager.billingSupportedEvent += OnBillingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += OnQueryInventoryFailedEvent;
		GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += OnPurchaseFailedEvent;
		_products = new Dictionary<string, IAPInfo> ();
    }

	public void Init (List<string> iaps)
	{
		// The id array is kept because the first inventory query and every restore query both send
		// it.
		_iaps = iaps.ToArray();
		GoogleIAB.init ("GOOGLE_PLAY_PUBLIC_KEY_PLACEHOLDER");

	}


	void OnBillingSupportedEvent ()
	{
		isWork = true;
		GoogleIAB.queryInventory (_iaps);
	}

	void OnBillingNotSupportedEvent (string error)
	{
		Debug.Log (string.Format ("OnBillingNotSupportedEvent: {0}", error));

		// Unsupported billing is reported like a failed query: OnIapFetched gets null, and
		// IAPManager then passes its items on without store data.
		OnFailed ();
	}



	void OnQueryInventoryFailedEvent (string error)
	{
		Debug.Log (string.Format ("OnQueryInventoryFailedEvent: {0}", error));
		OnFailed ();
	}

	void OnFailed ()
	{
		GoogleIABManager.queryInventorySucceededEvent -= OnQueryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= OnQueryInventoryFailedEvent;
	
		if (OnIapFetched != null)
			OnIapFetched (null);
	}

	void OnQueryInventorySucceededEvent (List<GooglePurchase> purchases, List<GoogleSkuInfo> products)
	{
		// Unhooked first so that only the first inventory result reaches this handler; later
		// queries started by RestorePurchases are answered by OnRestoreEvent alone.
		GoogleIABManager.queryInventorySucceededEvent -= OnQueryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= OnQueryInventoryFailedEvent;

		List<IAPInfo> iaps = new List<IAPInfo> ();
		foreach (var product in products) {
		
			IAPInfo iap = new IAPInfo (product);
			iaps.Add (iap);
			// The indexer overwrites a repeated id instead of throwing, so a duplicate SKU keeps
			// its last entry in _products while the list holds both.
			_products [iap.ProductIdentifier] = iap;
		}


		if (OnIapFetched != null)
			OnIapFetched (iaps);
	}

	public void Purchase (IAPInfo iap)
	{
		Debug.Log (string.Format ("Start Purchase: {0}", iap.ProductIdentifier));
		// Only ids cached by a successful inventory query reach the store; anything else is logged
		// and produces no OnPurchaseEnded.
		if (_products.ContainsKey (iap.ProductIdentifier))
			GoogleIAB.purchaseProduct (iap.ProductIdentifier);

		else {
            Debug.LogWarningFormat("Prevented attempt to buy unknown product with productid: {0}", iap.ProductIdentifier);
        }
	}

	void OnPurchaseSucceededEvent (GooglePurchase purchase)
	{
		Debug.Log (string.Format ("OnPurchaseSucceededEvent: {0}", purchase.productId));

		// The product id must already be in _products, because the Dictionary indexer throws
		// KeyNotFoundException for a missing key.
		PurchaseHandler (true, _products [purchase.productId]);
	}

	void PurchaseHandler (bool success, IAPInfo iap)
	{
		if (OnPurchaseEnded != null)
			OnPurchaseEnded (new PurchaseStatus (success, iap));
	}

	void OnPurchaseFailedEvent (string error, int response)
	{
		Debug.LogWarningFormat("Purchase Failed Event: {0}", error);

		// A failed purchase reports a null product, so subscribers cannot tell from the status
		// which item failed.
		PurchaseHandler (false, null);
	}

	public void RestorePurchases ()
	{
		GoogleIABManager.queryInventorySucceededEvent += OnRestoreEvent;
		GoogleIABManager.queryInventoryFailedEvent += OnRestoreEventFailed;
		// If billing was never reported supported, no query is sent, neither restore handler runs
		// and this call raises no OnStartRestoring.
		if (isWork) {
			GoogleIAB.queryInventory (_iaps);
		}
	}


	void OnRestoreEvent (List<GooglePurchase> purchases, List<GoogleSkuInfo> products)
	{
		// Each owned purchase goes through the normal success path, so subscribers see restored
		// items as ordinary completed purchases.
		foreach (var purchase in purchases)
			OnPurchaseSucceededEvent (purchase);

		GoogleIABManager.queryInventorySucceededEvent -= OnRestoreEvent;
		GoogleIABManager.queryInventoryFailedEvent -= OnRestoreEventFailed;
		if (OnStartRestoring != null)
			OnStartRestoring ();
	}

	void OnRestoreEventFailed (string error)
	{
		Debug.Log (string.Format ("OnRestoreEventFailed: {0}", error));
		GoogleIABManager.queryInventorySucceededEvent -= OnRestoreEvent;
		GoogleIABManager.queryInventoryFailedEvent -= OnRestoreEventFailed;
		if (OnStartRestoring != null)
			OnStartRestoring ();
	}
}
