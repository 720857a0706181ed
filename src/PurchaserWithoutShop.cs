using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class PurchaserWithoutShop : MonoBehaviour, IStoreListener
{
    public static string kProductIDConsumable = "consumable";
    public static string kProductIDNonConsumable = "nonconsumable";
    public static string kProductIDSubscription = "subscription";


    /// <summary>
    /// Set when remove-ads is tapped before the store is ready. OnInitialized reads it to resume
    /// that purchase, and OnInitializeFailed reads it to decide whether the waiting player sees an
    /// error.
    /// </summary>
    private bool removeAdBuyingInvoke=false;
    
    private GameObject _pnlBuyGemsLoading;
    /// <summary>
    /// Looked up from CanvasManager on first use and cached. It is looked up again while the cached
    /// reference is null, which includes a destroyed object.
    /// </summary>
    private GameObject pnlBuyGemsLoading
    {
        get
        {
            if (_pnlBuyGemsLoading == null)
            {
                _pnlBuyGemsLoading = SingletonManager.Instance.CanvasManager.pnlBuyGemsLoading;
            }
            return _pnlBuyGemsLoading;
        }
    }
    private GameObject _txtBuyGemsLoading;
    private GameObject txtBuyGemsLoading
    {
        get
        {
            if (_txtBuyGemsLoading == null)
            {
                _txtBuyGemsLoading = SingletonManager.Instance.CanvasManager.txtBuyGemsLoading;
            }
            return _txtBuyGemsLoading;
        }
    }

    GameObject _pnlBuyGemsMessage;
    private GameObject pnlBuyGemsMessage
    {
        get
        {
            if (_pnlBuyGemsMessage == null)
            {
                _pnlBuyGemsMessage = SingletonManager.Instance.CanvasManager.pnlBuyGemsMessage;
            }
            return _pnlBuyGemsMessage;
        }
    }
    GameObject _txtBuyGemsMessage;
    private GameObject txtBuyGemsMessage
    {
        get
        {
            if (_txtBuyGemsMessage == null)
            {
                _txtBuyGemsMessage = SingletonManager.Instance.CanvasManager.txtBuyGemsMessage;
            }
            return _txtBuyGemsMessage;
        }
    }




    // Unity IAP objects 
    private static IStoreController m_StoreController; //controls products and purchases
    /// <summary>
    /// Static so the store connection is shared by every instance. InitStore starts initialization
    /// only while the controller is still null.
    /// </summary>
    private static IExtensionProvider m_StoreExtensionProvider; //detects and elaborates platform differences

    public void Start()
    {
        InitStore();
    }
    
    
    public void InitStore()
    {
        //check if initialized
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }
    


    public void Btn_RemoveAdsClicked()
    {
        //if already purchased
        if (GameData.SingleInstance.CurrentUserPref.RemoveAdsPurchased==true)
        {
             
            ShowMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Financial_RemoveAds_Purchased"));  
        }

        else if (IsInitialized() == true)
        {
            RemoveAds_Invoked();
        }
        //if not initialized 
        else
        {           
            InitStore();
            ShowLoading();

            // Picked up in OnInitialized to continue the purchase once the store is ready.
            removeAdBuyingInvoke = true;
             
        }
        
    }



    /// <summary>
    /// Each product is registered under one generic id, mapped to a lowercase Google Play id and a
    /// capitalized App Store id. The generic id is what ProcessPurchase and the gem lookup receive.
    /// The result arrives in OnInitialized or OnInitializeFailed.
    /// </summary>
    public void InitializePurchasing()
    {
        Debug.Log("Initializing Purchasing");

        //if already initialized, dont invoke again
        if (IsInitialized())
        {
            Debug.Log("Purchasing already initialized");
            return;
        }

        //create a builder then add products to it (basically normal in-app purchase code)
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        //these are to be product ids, where Google Play === apple apps store....

        //gems100
        builder.AddProduct("Gems100", ProductType.Consumable, new IDs//gemPack100
        {
            {"gems100", GooglePlay.Name },
            {"Gems100", AppleAppStore.Name }
        });

        //gems300
        builder.AddProduct("Gems300", ProductType.Consumable, new IDs//gemPack300
        {
            {"gems300", GooglePlay.Name },
            {"Gems300", AppleAppStore.Name }
        });


        //gems600
        builder.AddProduct("Gems600", ProductType.Consumable, new IDs//gemPack600
        {
            {"gems600", GooglePlay.Name },
            {"Gems600", AppleAppStore.Name }
        });

        //gems1400
        builder.AddProduct("Gems1400", ProductType.Consumable, new IDs//gemPack1400
        {
           {"gems1400", GooglePlay.Name },
            {"Gems1400", AppleAppStore.Name }
        });

        //gems3000
        builder.AddProduct("Gems3000", ProductType.Consumable, new IDs//gemPack3000
        {
            {"gems3000", GooglePlay.Name },
            {"Gems3000", AppleAppStore.Name }
        });

        //gems7000
        builder.AddProduct("Gems7000", ProductType.Consumable, new IDs//gemPack7000
        {
            {"gems7000", GooglePlay.Name },
            {"Gems7000", AppleAppStore.Name }
        });


        //pack_s
        builder.AddProduct("Pack_S", ProductType.Consumable, new IDs//pack_s
        {
            {"pack_s", GooglePlay.Name },
            {"Pack_S", AppleAppStore.Name }
        });


        //pack_m
        builder.AddProduct("Pack_M", ProductType.Consumable, new IDs//pack_m
        {
            {"pack_m", GooglePlay.Name },
            {"Pack_M", AppleAppStore.Name }
        });



        //removead
        builder.AddProduct("RemoveAd",ProductType.NonConsumable, new IDs//removead
        {
            {"removead", GooglePlay.Name },
            {"RemoveAd", AppleAppStore.Name }
        });

        //finish up builder  - this step will return us here in "OnInitialized"
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Both are assigned only in OnInitialized, so true means the store finished initializing.
    /// </summary>
    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    //Unity calls this method if initialization succeeded
    public void OnInitialized (IStoreController controller, IExtensionProvider extensions) 
    {
        Debug.Log("OnInitialized: PASS");

        // Assign to reference variables for later use
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        if(removeAdBuyingInvoke)
        {
            // Cleared before resuming, so a later OnInitialized does not start the purchase again.
            removeAdBuyingInvoke = false;
            RemoveAds_Invoked();
        }

    }

    //Unity calls this method if initialization failed
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);

        //hide the Loading element
        if (removeAdBuyingInvoke == true)
        {
            // The loading panel was shown only when a remove-ads tap was waiting, so it is hidden
            // and the error is shown only in that case.
            HideLoading();
            ShowMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Financial_ConnectionError"));
        }

        // Once failed, we log why it failed.
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                Debug.Log("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                Debug.Log("No products available for purchase!");
                break;
        }
    }

    public void BuyConsumable()
    {

        // Buy the consumable product
        BuyProductID(kProductIDConsumable);
    }


    public void BuyNonConsumable()
    {
        //Buy the non-consumable product
        BuyProductID(kProductIDNonConsumable);
    }


    private void BuyProductID(string productId)
    {
        // ToLower lets "RemoveAd" match here, so only gem purchases are logged. The log is written
        // before the initialization and availability checks, so it records attempts that may never
        // start.
        if (productId.ToLower() != "removead")
        {
            GameLog.SingleInstance.LogGemBuy(productId, howManyGemsFromProduct(productId));
        }


        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product by ID ...
            Product product = m_StoreController.products.WithID(productId);

            // ... and see if it's not null or not available for purchase...
            if (product != null && product.availableToPurchase)
            {
                // The result arrives later through ProcessPurchase or OnPurchaseFailed.
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // ... else report the product is invalid or no longer available.
            else
            {
                HideLoading();
                ShowMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Financial_Error"));
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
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
        Debug.Log("On RestoreOurchases()");

        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            // Restoring needs the Apple extension from a finished initialization, so it stops here
            // until then.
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
    /// Ownership is checked again because this may run later from OnInitialized, after the flag
    /// could have been set in the meantime.
    /// </summary>
    void RemoveAds_Invoked()
    {
        if (GameData.SingleInstance.CurrentUserPref.RemoveAdsPurchased == true)
        {
            ShowMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Financial_RemoveAds_Purchased"));
           
        }
        else
        {
            ShowLoading();

            //buy it
            BuyProductID("RemoveAd");
        }

    }

    //happens when a purcahse goes through
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {

        // Called by Unity IAP for every purchase it delivers, including restored ones. Content is
        // granted only when the receipt validates and the id maps to content, and every path
        // returns Complete, so Unity IAP treats the transaction as finished whichever branch ran.
        Debug.Log("ProcessPurchase()");

        //some magic - dont edit
        bool validPurchase = true; // Presume valid for platforms with no R.V.

        // The validator checks the receipt against the tangle data and this app's bundle
        // identifier, so a receipt issued for another app fails here.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

        //another bit of google magic
        try
        {
            // Validate throws IAPSecurityException for a receipt it rejects; the loop below only
            // logs receipt fields and grants nothing.
            var result = validator.Validate(args.purchasedProduct.receipt);

            Debug.Log("Receipt is valid. Contents:");
            foreach (IPurchaseReceipt productReceipt in result)
            {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);

                GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
                if (null != google)
                {
                    Debug.Log(google.purchaseState);
                }

                AppleInAppPurchaseReceipt apple = productReceipt as AppleInAppPurchaseReceipt;
                if (null !=apple)
                {
                    Debug.Log(apple.originalTransactionIdentifier);
                    Debug.Log(apple.subscriptionExpirationDate);
                    Debug.Log(apple.cancellationDate);
                    Debug.Log(apple.quantity);
                }
            }
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
        }

        //checking for null without receipt checking 
        if (string.IsNullOrEmpty(args.purchasedProduct.definition.id)  || (args.purchasedProduct.definition.id != "RemoveAd" && howManyGemsFromProduct(args.purchasedProduct.definition.id) <= 0))
        {
            // Reached for an empty id, or for any id other than RemoveAd that maps to zero gems.
            // This check runs before validPurchase is read, so an unmapped product shows the
            // generic error even with a valid receipt.
            HideLoading();
            ShowMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Financial_Error"));
            Debug.Log("Purchase Failed, product: " + args.purchasedProduct.definition.id + " gems:" + howManyGemsFromProduct(args.purchasedProduct.definition.id));
        }

        else if (validPurchase)
        {
            // Only a valid receipt for a mapped product gets here. The RemoveAd match is exact and
            // case-sensitive, while the gem lookup lowercases the id.
            Debug.Log("Purchase valid, args.purchasedProduct.definition.id: " + args.purchasedProduct.definition.id);
            //unlock purchase: add gems from args.purchasedProduct.definition.id

            //determine what to do
            if (args.purchasedProduct.definition.id == "RemoveAd")
            {
                UnlockRemoveAds(args.purchasedProduct.definition.id);
            }
            else
            {
                UnlockGems(args.purchasedProduct.definition.id);
            }


            Debug.Log("Successfully Purchased: " + args.purchasedProduct.definition.id);

        }
        else if (validPurchase == false) //if fake
        {
            // A rejected receipt grants nothing and shows the invalid-purchase message.
            HideLoading();
            ShowMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Financial_InvalidError"));
        }


        // We return Complete, informing IAP that the processing on our side is done and the transaction can be closed.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Every failed purchase hides loading and shows the generic error, whatever the failure
        // reason.
        HideLoading();
        ShowMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Financial_Error"));
        // A product purchase attempt did not succeed. Check failureReason for more detail. Please try to avoid 
        // purchase flow in a loop as it's against cert requirements and may cause app store to ban your app
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }



    //UNLOCK METHODS - must provide gems!

    public void UnlockRemoveAds(string productId)
    {
        Debug.Log("Called: UnlockRemoveAds(" + productId + ")");

        //get product for price
        Product product = m_StoreController.products.WithID(productId);

        //save remove ad
        GameData.SingleInstance.CurrentUserPref.RemoveAdsPurchased = true;
        // Saved right after the flag is set, so ad removal persists even if later UI or analytics
        // steps fail.
        IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);

        //show message on screen
        HideLoading();
        ShowMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Financial_RemoveAds_Success"));
        // The product is looked up only to pass it to the purchase log.
        GameLog.SingleInstance.LogInAppValidPurchase(product);

        Dictionary<string, object> data = new Dictionary<string, object>();
        // This is the current count; ad removal does not change it.
        data["gemCount"] = GameData.SingleInstance.CurrentUserPref.Gems;
        data["levelno"] = GameData.SingleInstance.CurrentLevel;
        data["rankNo"] = GameData.SingleInstance.CurrentUserPref.ShamanRank;

        // BoosterList must hold at least three entries, read by index as Charger, Collector and
        // Smasher, or this throws after the purchase was already saved.
        data["Charger"] = GameData.SingleInstance.CurrentGameBoosters.BoosterList[0].Count;
        data["Collector"] = GameData.SingleInstance.CurrentGameBoosters.BoosterList[1].Count;
        data["Smasher"] = GameData.SingleInstance.CurrentGameBoosters.BoosterList[2].Count;
        UnityEngine.Analytics.Analytics.CustomEvent("IAP_" + productId, data);


    }

    public void UnlockGems(string productId)
    {
        //get product for price
        Product product = m_StoreController.products.WithID(productId);



        //update gem amount
        int howManyGems = howManyGemsFromProduct(productId);
        // Taken before adding so analytics reports the pre-purchase count. For example, 250 gems
        // plus Gems300 saves 550 and reports 250.
        int gemCountBeforePurchase = GameData.SingleInstance.CurrentUserPref.Gems;    // For analytics
        GameData.SingleInstance.CurrentUserPref.Gems += howManyGems;
        IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);
         

        //reflect it on GUI
        GUIManager.SingleInstance.WriteBoostersGemsToGUI();


        //show message on screen
        HideLoading();
        // The localized text is a format string whose {0} receives the gem amount.
        ShowMessage(string.Format(MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Financial_GemPurchase_Success"), howManyGems));
        GameLog.SingleInstance.LogInAppValidPurchase(product);

        Dictionary<string, object> data = new Dictionary<string, object>();
        data["gemCount"] = gemCountBeforePurchase;
        data["levelno"] = GameData.SingleInstance.CurrentLevel;
        data["rankNo"] = GameData.SingleInstance.CurrentUserPref.ShamanRank;

        data["Charger"] = GameData.SingleInstance.CurrentGameBoosters.BoosterList[0].Count;
        data["Collector"] = GameData.SingleInstance.CurrentGameBoosters.BoosterList[1].Count;
        data["Smasher"] = GameData.SingleInstance.CurrentGameBoosters.BoosterList[2].Count;
        UnityEngine.Analytics.Analytics.CustomEvent("IAP_" + productId, data);
    }



    /// <summary>
    /// Matching on the lowercased id lets both the generic id "Gems300" and the Google id "gems300"
    /// map to the same amount. Pack_S gives 200 and Pack_M gives 400. RemoveAd and any unknown id
    /// give 0, which ProcessPurchase treats as a failed product. A null id throws.
    /// </summary>
    private int howManyGemsFromProduct(string productId)
    {
        int howManyGems = 0;
        switch (productId.ToLower())
        {
            case "gems100":
                //add 100 gems
                howManyGems = 100;
                break;

            case "gems300":
                //add 300 gems
                howManyGems = 300;
                break;

            case "gems600":
                //add 600 gems
                howManyGems = 600;
                break;

            case "gems1400":
                //add 1400 gems
                howManyGems = 1400;
                break;

            case "gems3000":
                //add 3000 gems
                howManyGems = 3000;
                break;

            case "gems7000":
                //add 7000 gems
                howManyGems = 7000;
                break;

            case "pack_s":
                //add 200 gems
                howManyGems = 200;
                break;

            case "pack_m":
                //add 400 gems
                howManyGems = 400;
                break;
        }

        return howManyGems;
    }

    /// <summary>
    /// The loading panel is always hidden first. The text is set only when the message panel
    /// exists.
    /// </summary>
    private void ShowMessage(string message)
    {
        Debug.Log("Called: ShowMessage(" + message + ")");

        //make sure Loading Canvas isnt showing anymore, if its not already..
        HideLoading();

        if (pnlBuyGemsMessage != null)
        {
            pnlBuyGemsMessage.SetActive(true);
            txtBuyGemsMessage.GetComponent<UnityEngine.UI.Text>().text = message;
        }

    }

    //for OK button
    public void HideMessage()
    {
        // The OK button also hides the loading panel, so no blocking overlay stays behind the
        // dismissed message.
        pnlBuyGemsMessage.SetActive(false);
        if (pnlBuyGemsLoading != null)
        {
            pnlBuyGemsLoading.SetActive(false);
        }
    }



    //Loading Popup
    private void ShowLoading()
    {
        Debug.Log("Called ShowLoading");
        // Skipped while a message is visible, so the loading panel never covers a result the
        // player has not dismissed.
        if (pnlBuyGemsMessage != null && pnlBuyGemsMessage.activeSelf)
        {
            Debug.Log("ShowLoading will not run because message is active " );
            return;
        }

        //throbbing and blocking loading
        pnlBuyGemsLoading.SetActive(true);
        txtBuyGemsLoading.GetComponent<UnityEngine.UI.Text>().text = MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Financial_Loading2");

    }

    private void HideLoading()
    {
        Debug.Log("HideLoading() of Purchaser, pnlBuyGemsLoading is null?" + (pnlBuyGemsLoading == null));
        if (pnlBuyGemsLoading != null)
        {
            pnlBuyGemsLoading.SetActive(false);
        }
    }
}
