using UnityEngine;
using System.Collections.Generic;

#if UNITY_PURCHASING

using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing;
using System;
#endif


using AssemblyCSharp;

public class IAPPurchaser : MonoBehaviour, IStoreListener
{

#if UNITY_PURCHASING
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    public static string Buy_50_Coin = "buy1000";
    public static string Buy_100_Coin = "buy5000";
    public static string Buy_150_Coin = "buy10000";

    // Apple App Store-specific product identifier for the subscription product.
    private static string kProductNameAppleSubscription = "com.sybero" ;
  
       // Google Play Store-specific product identifier subscription product.
    private static string kProductNameGooglePlaySubscription =  "com.sybero" ;

    private List<IAPPlan> plans;
    private static IAPCallbacks iapCallbacks;

    public interface IAPCallbacks    {
     
        void IAPSuccess();
        void IAPFailed();
        void IAPInitFailed();
    }

    public static IAPPurchaser Instance { get; set; }

    void Awake()     {
        Instance = this;

    }

    // Use this for initialization
    void Start ()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
        }
    }


    public void SetIAPCallbacks(IAPCallbacks iapCallbacks) {
        IAPPurchaser.iapCallbacks = iapCallbacks;
    }

    public void InitializePurchasing(List<IAPPlan> plans)
    {

        this.plans = plans;

        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;

        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());



        for (int i = 0; i < plans.Count; i++)
        {


            if (i == plans.Count - 1)
            {                
                builder.AddProduct(plans[i].store_key, ProductType.Consumable);
                builder.AddProduct(plans[i].store_key, ProductType.Consumable, new IDs
            {
                { kProductNameAppleSubscription, AppleAppStore.Name },
                { kProductNameGooglePlaySubscription, GooglePlay.Name },
            });
            }
            else {                
                builder.AddProduct(plans[i].store_key, ProductType.Consumable);
            }
        }


        UnityPurchasing.Initialize(this, builder);
        

    }
    

    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    
    public void Buy50Coins()
    {
        // Buy the consumable product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(Buy_50_Coin);

    }

    public void Buy100Coins()
    {
        BuyProductID(Buy_100_Coin);
        
    }

    public void Buy150Coins()
    {
      BuyProductID(Buy_150_Coin);

    }

    public void BuyProduct(string ProductId) {
        BuyProductID(ProductId);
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
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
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
            apple.RestoreTransactions((result) =>
            {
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
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {

        if (iapCallbacks != null) {
            iapCallbacks.IAPInitFailed();
        }

        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);

      
    }

    
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A product has been purchased by this user.

            if (iapCallbacks != null) {
                iapCallbacks.IAPSuccess();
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

        if (iapCallbacks != null) {
            iapCallbacks.IAPFailed();
        }

    }

#endif

}
