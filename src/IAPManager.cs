/*
 * Connects the game to Unity Purchasing for eight consumable products and passes purchase results
 * on to Crafting. Start calls InitializePurchasing, which registers the eight ids and starts store
 * setup in the background. OnInitialized later stores the controller and extension provider in
 * static fields, and only after that do the buy and restore methods do anything. Each BuyTierNItem
 * call passes a fixed id to BuyProductID, which asks the store to start a purchase. The store then
 * answers through ProcessPurchase or OnPurchaseFailed. Because the store fields are static, a
 * later IAPManager created after a scene reload skips setup and reuses them.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// All the products' ids
    /// </summary>
    public static string
        TIER_1_ITEM = "tier1item",
        TIER_2_ITEM = "tier2item",
        TIER_3_ITEM = "tier3item",
        TIER_4_ITEM = "tier4item",
        TIER_5_ITEM = "tier5item",
        TIER_6_ITEM = "tier6item",
        TIER_7_ITEM = "tier7item",
        TIER_8_ITEM = "tier8item";

    /// <summary>
    /// Both store references stay null until OnInitialized runs, and IsInitialized needs both of
    /// them to be set.
    /// </summary>
    private static IStoreController m_StoreController; // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    /// <summary>
    /// Holds whichever IAPManager ran Awake last.
    /// </summary>
    public static IAPManager instance;


    private void Awake()
    {
        if (instance != null) { Debug.Log("More than one instance of IAPManager found!"); }
        // A second instance is only logged and then overwrites instance, so the newest one wins.
        instance = this;

    }


    void Start()
    {

        // Skips setup when an earlier instance already finished initializing, because the
        // controller is static.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }

    }

    public void InitializePurchasing()
    {
        // Returns early once OnInitialized has stored both store objects; a call made while setup
        // is still pending passes this check and calls Initialize again.
        if (IsInitialized())
        {
            return;
        }
        // The builder collects product definitions for the standard store module; each TIER string
        // is used both here and in ProcessPurchase, so changing a field changes both places.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // All eight are Consumable, so each can be bought again and again, and ProcessPurchase
        // runs once for every purchase.
        builder.AddProduct(TIER_1_ITEM, ProductType.Consumable);
        builder.AddProduct(TIER_2_ITEM, ProductType.Consumable);
        builder.AddProduct(TIER_3_ITEM, ProductType.Consumable);
        builder.AddProduct(TIER_4_ITEM, ProductType.Consumable);
        builder.AddProduct(TIER_5_ITEM, ProductType.Consumable);
        builder.AddProduct(TIER_6_ITEM, ProductType.Consumable);
        builder.AddProduct(TIER_7_ITEM, ProductType.Consumable);
        builder.AddProduct(TIER_8_ITEM, ProductType.Consumable);

        // Returns at once; the result arrives later in OnInitialized or OnInitializeFailed, with
        // this object as the listener.
        UnityPurchasing.Initialize(this, builder);


    }

    private bool IsInitialized()
    {
        // Nothing in this class sets these back to null, so once OnInitialized has run this stays
        // true for every later instance too.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    /// <summary>
    /// Parameterless public wrappers, one per tier, that differ only in the fixed id they pass to
    /// BuyProductID.
    /// </summary>
    public void BuyTier1Item()
    {
        BuyProductID(TIER_1_ITEM);
    }
    public void BuyTier2Item()
    {
        BuyProductID(TIER_2_ITEM);
    }
    public void BuyTier3Item()
    {
        BuyProductID(TIER_3_ITEM);
    }
    public void BuyTier4Item()
    {
        BuyProductID(TIER_4_ITEM);
    }
    public void BuyTier5Item()
    {
        BuyProductID(TIER_5_ITEM);
    }
    public void BuyTier6Item()
    {
        BuyProductID(TIER_6_ITEM);
    }
    public void BuyTier7Item()
    {
        BuyProductID(TIER_7_ITEM);
    }
    public void BuyTier8Item()
    {
        BuyProductID(TIER_8_ITEM);
    }




    /// <summary>
    /// Starts a purchase only when setup has finished and the store reports the product as
    /// available; InitiatePurchase returns at once, and the outcome arrives later in
    /// ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);


            }
            // Otherwise ...
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                // Only this branch shows the player an error panel; the not-initialized branch
                // below only logs, so a call made before OnInitialized gives no visible response.
                HomeManager.instance.ShowErrorPanel("Error: Purchase not available.");
            }
        }
        // Otherwise ...
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }




    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }



    /// <summary>
    /// Called when Unity IAP is ready to make purchases.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        // The store hands over its controller and extensions here; storing them in static fields
        // is what makes IsInitialized true.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    /// <summary>
    /// Called when Unity IAP encounters an unrecoverable initialization error.
    ///
    /// Note that this will not be called if Internet is unavailable; Unity IAP
    /// will attempt initialization until it becomes available.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Only logged, so the store fields stay null and every buy or restore call stops at its
        // IsInitialized check until InitializePurchasing runs again and succeeds.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Called when a purchase completes.
    ///
    /// May be called at any time after OnInitialized().
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A consumable product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, TIER_1_ITEM, StringComparison.Ordinal))
        {
            // Ordinal comparison is case-sensitive, so an id that differs from a TIER field only
            // in letter case falls through to the unrecognized branch.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            // Every recognized tier ends in the same argument-free ReceiveBoughtItem call, so the
            // tier that was bought is not passed on; only the log line records which id arrived.
            Crafting.instance.ReceiveBoughtItem();

        }
        else if (String.Equals(args.purchasedProduct.definition.id, TIER_2_ITEM, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            Crafting.instance.ReceiveBoughtItem();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, TIER_3_ITEM, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            Crafting.instance.ReceiveBoughtItem();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, TIER_4_ITEM, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            Crafting.instance.ReceiveBoughtItem();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, TIER_5_ITEM, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            Crafting.instance.ReceiveBoughtItem();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, TIER_6_ITEM, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            Crafting.instance.ReceiveBoughtItem();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, TIER_7_ITEM, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            Crafting.instance.ReceiveBoughtItem();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, TIER_8_ITEM, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            Crafting.instance.ReceiveBoughtItem();
        }

        // Or ... an unknown product has been purchased by this user.
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            // Reached for any id outside the eight fields, such as a store product not registered
            // in InitializePurchasing; the method still returns Complete below, so the store does
            // not deliver it again.
            Crafting.instance.UnrecognizedPurchaseError();
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Called when a purchase fails.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

        // The log above prints the store-specific id rather than definition.id, and Crafting is
        // told of the failure without the product or the reason.
        Crafting.instance.PurchaseFailedError();
    }
}
