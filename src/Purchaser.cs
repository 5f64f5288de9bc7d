/*
 * Sets up Unity IAP with one non-consumable no-ads product and buys it on request. Start begins
 * initialization only if no store controller exists yet. The store answers asynchronously through
 * OnInitialized or OnInitializeFailed. BuyNoAds works only after OnInitialized has stored the
 * controller. A completed purchase is recorded as PlayerPrefs key "noads" set to "true".
 */
using UnityEngine;
using System;
using UnityEngine.Purchasing;
// Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static, so the controller outlives this component, and a Purchaser in a later scene skips
    /// initializing again.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
    public static Purchaser Instance { get; set; }
    void Awake() {
        Instance = this;
    }
   void Start()
   {
       if (m_StoreController == null)
       {
           InitializePurchasing();
       }
   }

   public void InitializePurchasing()
   {
       if (IsInitialized())
       {
           return;
       }
       var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
       builder.AddProduct(NO_ADS, ProductType.NonConsumable);
       // Returns immediately; this object receives the result through its IStoreListener
       // callbacks.
       UnityPurchasing.Initialize(this, builder);
   }

   private bool IsInitialized()
   {
       return m_StoreController != null && m_StoreExtensionProvider != null;
   }

   public void BuyNoAds()
   {
       BuyProductID(NO_ADS);
   }

   void BuyProductID(string productId)
   {
       if (IsInitialized())
       {
           Product product = m_StoreController.products.WithID(productId);

           // The purchase starts only for a product the store knows and reports as available;
           // otherwise it is only logged.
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


   public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
   {
       if (String.Equals(args.purchasedProduct.definition.id, NO_ADS, StringComparison.Ordinal))
       {
           Debug.Log("You buy no ads. Good times.");

           PlayerPrefs.SetString("noads", "true");
       }
       else
       {
           Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
       }

       // Every product, recognized or not, is reported Complete, so the store finishes the
       // transaction rather than delivering it again.
       return PurchaseProcessingResult.Complete;
   }


    /// <summary>
    /// The product id registered in InitializePurchasing and compared in ProcessPurchase.
    /// </summary>
    public static string NO_ADS = "noads";
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
   {
       Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

   }
}
