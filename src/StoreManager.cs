/*
 * Keeps a single persistent OpenIAB billing wrapper for one no-ads product. Awake keeps the first
 * instance across scene loads, and enable/disable attach and detach the billing callbacks. Start
 * maps the product for the iOS store. InitializeOpenIAB configures and starts billing until the
 * supported callback marks it initialized. Successful inventory queries are cached, and
 * RestorePurchases reads that cache to set the no-ads save flag; purchase and consume results are
 * only logged.
 */
using UnityEngine;
using System.Collections.Generic;
using OnePF;


public class StoreManager : MonoBehaviour
{
    /// <summary>
    /// The same string serves as the SKU and as its iOS store identifier.
    /// </summary>
    public const string noAdsIAP = "gelato_noads";
    
    public static StoreManager instance;

    /// <summary>
    /// Set only by the billing-supported callback. Init calls made before that callback still
    /// proceed.
    /// </summary>
    bool isInitialized;
    Inventory inventory;


    void OnEnable()
    {

        OpenIABEventManager.billingSupportedEvent += onBillingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent += onBillingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent += onQueryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent += onQueryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent += onPurchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent += onPurchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent += onConsumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent += onConsumePurchaseFailedEvent;

    }


    void OnDisable()
    {
        OpenIABEventManager.billingSupportedEvent -= onBillingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent -= onBillingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent -= onQueryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent -= onQueryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent -= onPurchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent -= onPurchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent -= onConsumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent -= onConsumePurchaseFailedEvent;

    }



	
	void onBillingSupportedEvent() {
        isInitialized = true;
		Debug.Log("billingSupportedEvent");
	}
	
	void onBillingNotSupportedEvent(string _error) {
		Debug.Log("billingNotSupportedEvent: " + _error);
	}
	
	void onQueryInventorySucceededEvent(Inventory _inventory) {
		Debug.Log("queryInventorySucceededEvent: " + _inventory);
        // A null result keeps the previously cached inventory.
        if (_inventory != null)
        {
            inventory = _inventory;
        }
	}
	
	void onQueryInventoryFailedEvent(string _error) {
		Debug.Log("queryInventoryFailedEvent: " + _error);
	}
	
	void onPurchaseSucceededEvent(Purchase _purchase) {
		Debug.Log("purchaseSucceededEvent: " + _purchase);
	}
	
	void onPurchaseFailedEvent(int _code, string _error) {
		Debug.Log("purchaseFailedEvent: " + _error);
	}
	
	void onConsumePurchaseSucceededEvent(Purchase _purchase) {
		Debug.Log("consumePurchaseSucceededEvent: " + _purchase);
	}
	
	void onConsumePurchaseFailedEvent(string _error) {
		Debug.Log("consumePurchaseFailedEvent: " + _error);
	}




    void Awake()
    {
        // A later copy destroys its own object, so the first instance stays the singleton.
        if (instance)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;

        DontDestroyOnLoad(this.gameObject);

    }

    void Start()
    {
        OpenIAB.mapSku(noAdsIAP, OpenIAB_iOS.STORE, noAdsIAP);
    }



    public void InitializeOpenIAB()
    {
        if (!isInitialized)
        {
            string androidPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
            string appOutletPublicKey = "YOUR_APPOUTLET_KEY";

            Options options = new Options();
            // Timeouts are in milliseconds: 20 s for inventory, 10 s for store discovery.
            options.checkInventoryTimeoutMs = 20000;
            options.discoveryTimeoutMs = 10000;
            // Inventory is not checked at setup, so the cache fills only through queryInventory
            // calls.
            options.checkInventory = false;
            options.verifyMode = OptionsVerifyMode.VERIFY_ONLY_KNOWN;

           
           
            options.prefferedStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE, OpenIAB_iOS.STORE };
            options.availableStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE, OpenIAB_iOS.STORE };


            // Only the Google Play store receives a key.
            options.storeKeys = new Dictionary<string, string> { { OpenIAB_Android.STORE_GOOGLE, androidPublicKey } };
           
            options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
            OpenIAB.init(options);

        }
        else
        {
            Debug.Log("Stopping another initialization attempt.");

        }
    }

    public void PurchaseItem(string _product)
    {
        
       // Purchases carry an empty developer payload.
       OpenIAB.purchaseProduct(_product, string.Empty);
    }

    public void RestorePurchases()
    {
        // The check below reads whatever inventory onQueryInventorySucceededEvent has cached at
        // this moment.
        OpenIAB.queryInventory(new string[] { noAdsIAP});

        if (inventory != null && inventory.HasPurchase(noAdsIAP))
        {
            // Only the no-ads flag is changed; other save fields are passed through unnamed
            // defaults.
            SaveManager.instance.gameSaveData.ChangeSaveData(_noAds: true);
        }
    }

	
	

}
