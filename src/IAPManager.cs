using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Wraps Unity IAP for three coin packs and a no-ads item. Results are passed to a ShopController
/// when one is in the scene.
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static, so a later instance reuses an already started store instead of initializing again.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    // Unity IAP catalog product ID's
    // General product identifiers for the consumable and non-consumable products.
    // Use these handles in the code to reference which product to purchase. Also use these values 
    // when defining the Product Identifiers on the store.
    public static string ITEM_200_COINS = "com.jumpmaster.style1.app.200coins";
    public static string ITEM_500_COINS = "com.jumpmaster.style1.app.500coins";
    public static string ITEM_1000_COINS = "com.jumpmaster.style1.app.1000coins";
    public static string ITEM_NOADS = "com.jumpmaster.style1.app.noads";

    public static IAPManager Instance { get; set; }

    private void Awake()
    {
        // Every Awake replaces Instance, so the newest object wins.
        Instance = this;
    }
    void Start()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

#pragma warning disable CS0618 // 类型或成员已过时
    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(ITEM_200_COINS, ProductType.Consumable);
        builder.AddProduct(ITEM_500_COINS, ProductType.Consumable);
        builder.AddProduct(ITEM_1000_COINS, ProductType.Consumable);
        // As a NonConsumable, no-ads is owned once and tracked by the store. The coin packs are
        // consumable and can be bought repeatedly.
        builder.AddProduct(ITEM_NOADS, ProductType.NonConsumable);

        // Asynchronous. The result arrives later through OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }
#pragma warning restore CS0618 // 类型或成员已过时

    public bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Accepts only "200", "500", "1000" or "noads". Any other key does nothing.
    /// </summary>
    public void BuyItem(string product)
    {
        if (product == "200")
        {
            BuyProductID(ITEM_200_COINS);
        }
        else if (product == "500")
        {
            BuyProductID(ITEM_500_COINS);
        }
        else if (product == "1000")
        {
            BuyProductID(ITEM_1000_COINS);
        }
        else if (product == "noads")
        {
            BuyProductID(ITEM_NOADS);
        }
    }

    /// <summary>
    /// False until initialization finishes, because GetItemPrice returns null before then.
    /// </summary>
    public bool PriceIsAvailable()
    {
        return GetItemPrice("200") != null && GetItemPrice("500") != null && GetItemPrice("1000") != null && GetItemPrice("noads") != null;
    }

    /// <summary>
    /// Returns null before initialization or for an unknown key.
    /// </summary>
    public string GetItemPrice(string product)
    {
        if (IsInitialized())
        {
            if (product == "200")
            {
                return m_StoreController.products.WithID(ITEM_200_COINS).metadata.localizedPriceString;
            }
            else if (product == "500")
            {
                return m_StoreController.products.WithID(ITEM_500_COINS).metadata.localizedPriceString;
            }
            else if (product == "1000")
            {
                return m_StoreController.products.WithID(ITEM_1000_COINS).metadata.localizedPriceString;
            }
            else if (product == "noads")
            {
                return m_StoreController.products.WithID(ITEM_NOADS).metadata.localizedPriceString;
            }


        }
        //otherwise
        return null;
    }

    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);
            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                                                                                                            // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
            // retrying initiailization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        // 更新商品价格
        if (Macros.GetInstance().currentScene == "ShopScene") {
            // Prices are only available after this callback, so an open shop refreshes its items
            // here.
            GameObject tmpGameObject = GameObject.Find("ShopController");
            if (tmpGameObject) {
                ShopController shopController = tmpGameObject.GetComponent<ShopController>();
                shopController.updateItems();
            }

        }

        Debug.Log("price " + m_StoreController.products.WithID(ITEM_200_COINS).definition.type);
        Debug.Log("price " + GetItemPrice("500"));
        Debug.Log("price " + GetItemPrice("1000"));

        Debug.Log("price " + m_StoreController.products.WithID(ITEM_200_COINS).definition.type);
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Matches IDs by ordinal, so case must agree exactly. An unrecognized ID calls BuyFailed.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        GameObject tmpGameObject = GameObject.Find("ShopController");

        if (String.Equals(args.purchasedProduct.definition.id, ITEM_200_COINS, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            if (tmpGameObject)
            { tmpGameObject.GetComponent<ShopController>().BuySuccess("200"); }


        }
        else if (String.Equals(args.purchasedProduct.definition.id, ITEM_500_COINS, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            if (tmpGameObject)
            { tmpGameObject.GetComponent<ShopController>().BuySuccess("500"); }
        }
        else if (String.Equals(args.purchasedProduct.definition.id, ITEM_1000_COINS, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            if (tmpGameObject)
            { tmpGameObject.GetComponent<ShopController>().BuySuccess("1000"); }
        }
        else if (String.Equals(args.purchasedProduct.definition.id, ITEM_NOADS, StringComparison.Ordinal))
        {
            if (tmpGameObject)
            { tmpGameObject.GetComponent<ShopController>().BuySuccess("noads"); }
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            if (tmpGameObject)
            { tmpGameObject.GetComponent<ShopController>().BuyFailed(); }
        }
        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        // Looked up on each failure, so a shop opened after initialization still gets notified.
        GameObject tmpGameObject = GameObject.Find("ShopController");
        if (tmpGameObject)
        { tmpGameObject.GetComponent<ShopController>().BuyFailed(); }
    }

}
