/*
 * Sets up Unity IAP for three consumable ruby packs and one non-consumable ad-removal product,
 * each mapped to its Google Play and Apple App Store SKU. The constructor starts initialization,
 * which completes asynchronously in OnInitialized. That callback stores the store controller and
 * extensions in static fields. IsInitialized checks these before every purchase, price lookup or
 * restore, so those calls fail quietly until the store is ready. Completed purchases reach
 * ProcessPurchase, which grants rubies or removes ads, saves the game and marks the purchase
 * complete.
 */
using UnityEngine;
using UnityEngine.Purchasing;


public class IAPController : IStoreListener
{
    public IAPController()
    {
        InitializePurchasing();       
    }

    /// <summary>
    /// Static, so every instance shares one store connection; a second instance finds it set and
    /// skips initialization.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Logical product ids used by the code on every store; ProcessPurchase and the buy and price
    /// methods compare against these, not the store SKUs.
    /// </summary>
    public static string kProductIDConsumable1 = "consumable1";
    public static string kProductIDConsumable2 = "consumable2";
    public static string kProductIDConsumable3 = "consumable3";
    private static string kProductIDNonConsumable    = "nonconsumable";

	/// <summary>
	/// Store-side SKUs per platform; the Apple and Google values are identical here, but each store
	/// gets its own entry.
	/// </summary>
	private static string kProductNameApple1 = "sku.ec.1"; 
	private static string kProductNameApple2 = "sku.ec.2";
	private static string kProductNameApple3 = "sku.ec.3";
	private static string kProductNameApplePlayNonConsumable = "sku.ec.ad";

	private static string kProductNameGooglePlay1 = "sku.ec.1";
	private static string kProductNameGooglePlay2 = "sku.ec.2";
	private static string kProductNameGooglePlay3 = "sku.ec.3";
	private static string kProductNameGooglePlayNonConsumable = "sku.ec.ad";    

    public void InitializePurchasing()
	{
        if (IsInitialized())
        {
            return;
        }        

		// Each AddProduct binds one logical id to its type and to one SKU per store, so purchases
		// come back under the logical id.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(kProductIDConsumable1, ProductType.Consumable,
            new IDs() { {kProductNameGooglePlay1, GooglePlay.Name}, { kProductNameApple1, AppleAppStore.Name } });

        builder.AddProduct(kProductIDConsumable2, ProductType.Consumable,
            new IDs() { {kProductNameGooglePlay2, GooglePlay.Name}, { kProductNameApple2, AppleAppStore.Name } });

        builder.AddProduct(kProductIDConsumable3, ProductType.Consumable,
            new IDs() { {kProductNameGooglePlay3, GooglePlay.Name}, { kProductNameApple3, AppleAppStore.Name } });

        builder.AddProduct(kProductIDNonConsumable, ProductType.NonConsumable,
            new IDs() { {kProductNameGooglePlayNonConsumable, GooglePlay.Name}, { kProductNameApplePlayNonConsumable, AppleAppStore.Name } });

		// Asynchronous; exactly one of OnInitialized or OnInitializeFailed reports the outcome.
		UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Takes a zero-based index: 0 to 2 select the three ruby packs, and any other value buys
    /// nothing and logs no error.
    /// </summary>
    public void BuyRuby(int index)
    {
        Debug.Log("BuyRuby " + index);
        switch(index)
        {
            case 0:
                BuyProductID(kProductIDConsumable1);
                break;
            case 1:               
                BuyProductID(kProductIDConsumable2);
                break;
            case 2:               
                BuyProductID(kProductIDConsumable3);
                break;
        }
    }

    public void BuyRemoveAds()
    {
        BuyProductID(kProductIDNonConsumable);
    }

    /// <summary>
    /// Takes a one-based index: 1 to 3 are the ruby packs and 4 is ad removal. Any other index
    /// leaves the id empty.
    /// </summary>
    public string GetPrice(int index)
    {
        string test = string.Empty;
        switch (index)
		{
		case 1:
			test = kProductIDConsumable1;
			break;
		case 2:
			test = kProductIDConsumable2;
			break;
		case 3:
			test = kProductIDConsumable3;
			break;
		case 4:
			test = kProductIDNonConsumable;
            break;
        }
        // Returns null before initialization, so callers must handle a missing price.
        if (!IsInitialized())
        {
            return null;
        }
        Product product = m_StoreController.products.WithID(test);
        string price = null;
        // Returns null when the product is not found, or when its localized description equals
        // this fixed text. Otherwise it returns the store's formatted price.
        if (product != null && product.metadata.localizedDescription != "Fake description")
        {
             price = product.metadata.localizedPriceString;
        }
        return price;
    }

	/// <summary>
	/// Only initiates the purchase; the outcome arrives later in ProcessPurchase or
	/// OnPurchaseFailed.
	/// </summary>
	private void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

	/// <summary>
	/// Both fields are assigned together in OnInitialized, so they are either both null or both
	/// set.
	/// </summary>
	private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {        
        Debug.Log("OnInitialized: PASS");       
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {        
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


     public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {       
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    /// <summary>
    /// Restore works only on iPhone and macOS players; restored transactions are delivered again
    /// through ProcessPurchase, so rewards come from there, not from this callback.
    /// </summary>
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
    
    /// <summary>
    /// Maps the logical id to its reward: pack 1 grants 300 rubies, pack 2 grants 700, pack 3
    /// grants 2000, and the non-consumable removes ads.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (args.purchasedProduct.definition.id == kProductIDConsumable1)
        {
            Game.instance.AddRuby(300);
        }
        else if (args.purchasedProduct.definition.id == kProductIDConsumable2)
        {
            Game.instance.AddRuby(700);
        }
        else if (args.purchasedProduct.definition.id == kProductIDConsumable3)
        {
            Game.instance.AddRuby(2000);
        }
        else if (args.purchasedProduct.definition.id == kProductIDNonConsumable)
        {
            Game.instance.RemoveAds();
        }
        
        // Runs for every purchase, including ids that matched no branch and so granted nothing.
        Game.instance.SaveGame(false);       

        // Returning Complete tells Unity IAP the purchase is fully handled, so it is not delivered
        // again.
        return PurchaseProcessingResult.Complete;

    }    
}
