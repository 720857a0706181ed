using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.Analytics;

// Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// These are static so the store connection outlives this component. Start and
    /// InitializePurchasing skip setup once both are set.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    GameObject _pnlBuyGemsLoading;
    GameObject _txtBuyGemsLoading;
    GameObject _pnlBuyGemsMessage;
    GameObject _txtBuyGemsMessage;

    // Product identifiers for all products capable of being purchased: 
    // "convenience" general identifiers for use with Purchasing, and their store-specific identifier 
    // counterparts for use with and outside of Unity Purchasing. Define store-specific identifiers 
    // also on each platform's publisher dashboard (iTunes Connect, Google Play Alpha, etc.)
    public static string kProductIDConsumable = "consumable";
    public static string kProductIDNonConsumable = "nonconsumable";
    public static string kProductIDSubscription = "subscription";

    public GameObject btnBuyGemPack1, btnBuyGemPack2, btnBuyGemPack3, btnBuyGemPack4, btnBuyGemPack5, btnBuyGemPack6, btnRemoveAds;
    public GameObject txtGemCostPack1, txtGemCostPack2, txtGemCostPack3, txtGemCostPack4, txtGemCostPack5, txtGemCostPack6, txtCostRemoveAds;
    public GameObject txtGemCostPack_S, txtGemCostPack_M;

    /// <summary>
    /// Null means no rewarded ad is in flight. False means one was shown but not finished, and true
    /// means OnVideoComplete fired. It is set back to null after each dismiss.
    /// </summary>
    private bool? rewardedVideoComplete;

    GameObject pnlBuyGemsLoading
    {
        get
        {
            // The panel is looked up lazily from CanvasManager and then cached. A destroyed Unity
            // object compares equal to null, so it gets fetched again.
            if (_pnlBuyGemsLoading == null) { _pnlBuyGemsLoading = SingletonManager.Instance.CanvasManager.pnlBuyGemsLoading; } return _pnlBuyGemsLoading;
        }
    }

    GameObject txtBuyGemsLoading
    {
        get
        {
            if (_txtBuyGemsLoading == null) { _txtBuyGemsLoading = SingletonManager.Instance.CanvasManager.txtBuyGemsLoading; } return _txtBuyGemsLoading;
        }
    }

    GameObject pnlBuyGemsMessage
    {
        get
        {
            if (_pnlBuyGemsMessage == null) { _pnlBuyGemsMessage = SingletonManager.Instance.CanvasManager.pnlBuyGemsMessage; } return _pnlBuyGemsMessage;
        }
    }

    GameObject txtBuyGemsMessage
    {
        get
        {
            if (_txtBuyGemsMessage == null) { _txtBuyGemsMessage = SingletonManager.Instance.CanvasManager.txtBuyGemsMessage; } return _txtBuyGemsMessage;
        }
    }

    void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }

        // Prices cached from an earlier session are shown at once, before the store answers; live
        // prices replace them in SaveCacheAndSetPrices.
        SetGUIPricesFromCache();
    }

    /// <summary>
    /// When already initialized, this only re-enables the buttons. Otherwise it registers nine
    /// products under general ids and waits for OnInitialized or OnInitializeFailed. Google ids are
    /// the lowercase form of the general id, and Apple ids match it exactly.
    /// </summary>
    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here
            EnableBuyModal();
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        builder.AddProduct("Gems100", ProductType.Consumable, new IDs
        {
            { "gems100", GooglePlay.Name },
            { "Gems100", AppleAppStore.Name },
        });
        builder.AddProduct("Gems300", ProductType.Consumable, new IDs
        {
            { "gems300", GooglePlay.Name },
            { "Gems300",  AppleAppStore.Name },
        });
        builder.AddProduct("Gems600", ProductType.Consumable, new IDs
        {
           { "gems600", GooglePlay.Name },
           { "Gems600", AppleAppStore.Name },
         });
        builder.AddProduct("Gems1400", ProductType.Consumable, new IDs
        {
            { "gems1400", GooglePlay.Name },
            { "Gems1400",    AppleAppStore.Name },
        });
        builder.AddProduct("Gems3000", ProductType.Consumable, new IDs
        {
            { "gems3000", GooglePlay.Name },
            { "Gems3000",  AppleAppStore.Name },
        });
        builder.AddProduct("Gems7000", ProductType.Consumable, new IDs
        {
            { "gems7000", GooglePlay.Name },
            { "Gems7000",  AppleAppStore.Name },
        });

        // Starter Package S İçin
        builder.AddProduct("Pack_S", ProductType.Consumable, new IDs
        {
            { "pack_s", GooglePlay.Name },
            { "Pack_S",  AppleAppStore.Name },
        });

        // Starter Package M İçin
        builder.AddProduct("Pack_M", ProductType.Consumable, new IDs
        {
            { "pack_m", GooglePlay.Name },
            { "Pack_M",   AppleAppStore.Name },
        });

        // Add Remove Ads Product
        builder.AddProduct("RemoveAd", ProductType.NonConsumable, new IDs
        {
            { "removead", GooglePlay.Name },
            { "RemoveAd", AppleAppStore.Name },
        });


        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Both references are assigned together in OnInitialized, so either one being null means setup
    /// has not finished.
    /// </summary>
    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyConsumable()
    {
        // Buy the consumable product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDConsumable);
    }


    public void BuyNonConsumable()
    {
        // Buy the non-consumable product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDNonConsumable);
    }


    public void BuySubscription()
    {
        // Buy the subscription product using its the general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        // Notice how we use the general product identifier in spite of this ID being a subscription
        BuyProductID(kProductIDSubscription);
    }

    private void BuyProductID(string productId)
    {
        //Show Analytics Values
        if (productId.ToLower() != "removead")
        {
            // This is logged before the initialization check, so attempts are recorded even when
            // the store is not ready.
            GameLog.SingleInstance.LogGemBuy(productId, howManyGemsFromProduct(productId));
        }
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
                // On a failed lookup the loading panel is hidden and the buttons come back, since
                // no store callback will follow.
                HideLoading();
                EnableBuyModal();
                ShowMessage(LocalizationService.Instance.GetTextByKey("txt_Financial_Error"));
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
            // retrying initialiazation.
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
        EnableBuyModal();
        SaveCacheAndSetPrices(m_StoreController.products);
    }


    /// <summary>
    /// Only the loading panel is hidden here, and the buttons keep whatever state they had.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        HideLoading();
        ShowMessage(LocalizationService.Instance.GetTextByKey("txt_Financial_ConnectionError"));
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

    /// <summary>
    /// Buttons are disabled before buying so the player cannot start a second purchase.
    /// ProcessPurchase, OnPurchaseFailed or the lookup failure re-enables them.
    /// </summary>
    public void BtnGemBuyPack1_Clicked()
    {
        DisableBuyModal();
        ShowLoading();
        BuyProductID("Gems100");
    }

    public void BtnGemBuyPack2_Clicked()
    {
        DisableBuyModal();
        ShowLoading();
        BuyProductID("Gems300");
    }

    public void BtnGemBuyPack3_Clicked()
    {
        DisableBuyModal();
        ShowLoading();
        BuyProductID("Gems600");
    }

    public void BtnGemBuyPack4_Clicked()
    {
        DisableBuyModal();
        ShowLoading();
        BuyProductID("Gems1400");
    }

    public void BtnGemBuyPack5_Clicked()
    {
        DisableBuyModal();
        ShowLoading();
        BuyProductID("Gems3000");
    }

    public void BtnGemBuyPack6_Clicked()
    {
        DisableBuyModal();
        ShowLoading();
        BuyProductID("Gems7000");
    }

    public void BtnGemBuyPack_S_Clicked()
    {
        DisableBuyModal();
        ShowLoading();
        BuyProductID("Pack_S");
    }

    public void BtnGemBuyPack_M_Clicked()
    {
        DisableBuyModal();
        ShowLoading();
        BuyProductID("Pack_M");
    }

    public void BtnRemoveAds_Clicked()
    {
        // The local preference blocks buying the non-consumable twice on this device.
        if (GameData.SingleInstance.CurrentUserPref.RemoveAdsPurchased)
        {
            ShowMessage(LocalizationService.Instance.GetTextByKey("txt_Financial_RemoveAds_Purchased"));
        }
        else
        {
            DisableBuyModal();
            ShowLoading();
            BuyProductID("RemoveAd");
        }
    }

    /// <summary>
    /// Every branch returns Complete, so the store never redelivers this transaction at a later
    /// launch. That includes purchases whose receipt failed validation and product ids with no
    /// mapping.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log("ProcessPurchase()");
        // This stays true unless Validate throws IAPSecurityException. Any other exception from
        // Validate leaves this method without crediting or returning.
        bool validPurchase = true;  // Presume valid for platforms with no R.V.

        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            var result = validator.Validate(args.purchasedProduct.receipt);
            // For informational purposes, we list the receipt(s)
            Debug.Log("Receipt is valid. Contents:");
            // On Google Play the result holds a single receipt, and on Apple it can hold several.
            // The loop only logs them, and what gets credited comes from args.purchasedProduct,
            // not from these receipts.
            foreach (IPurchaseReceipt productReceipt in result)
            {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);

                GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
                if (null != google)
                {
                    Debug.Log(google.purchaseState);
                    Debug.Log(google.purchaseToken);
                }

                AppleInAppPurchaseReceipt apple = productReceipt as AppleInAppPurchaseReceipt;
                if (null != apple)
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

        //Eğer Premium Product Alındı İse ve remove ads ise bu öğeyi et.
        if (String.IsNullOrEmpty(args.purchasedProduct.definition.id) || ((
             (args.purchasedProduct.definition.id != "RemoveAd") &&
            howManyGemsFromProduct(args.purchasedProduct.definition.id) <= 0)))
        {
            // Reached when the id is empty, or is neither RemoveAd nor a product with a positive
            // gem count. This check runs before validPurchase is looked at, so nothing is credited
            // either way.
            HideLoading();
            EnableBuyModal();
            ShowMessage(LocalizationService.Instance.GetTextByKey("txt_Financial_Error"));
            Debug.Log("Purchase Failed, product: " + args.purchasedProduct.definition.id + " gems:" + howManyGemsFromProduct(args.purchasedProduct.definition.id));
        }
        else if (validPurchase)
        {
            Debug.Log("Purchase valid, args.purchasedProduct.definition.id: " + args.purchasedProduct.definition.id);
            // Only the exact general id "RemoveAd" unlocks ad removal. Every other id that passed
            // the check above maps to a positive gem count.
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
        else if (!validPurchase)
        {
            HideLoading();
            EnableBuyModal();
            ShowMessage(LocalizationService.Instance.GetTextByKey("txt_Financial_InvalidError"));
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
        HideLoading();
        EnableBuyModal();
        ShowMessage(LocalizationService.Instance.GetTextByKey("txt_Financial_Error"));
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    /// <summary>
    /// The preference is saved before the success message is shown. The analytics event reads
    /// BoosterList[0..2], so that list needs at least three entries.
    /// </summary>
    public void UnlockRemoveAds(string productId)
    {
        Debug.Log("Called: UnlockRemoveAds(" + productId + ")");
        Product currentProduct = m_StoreController.products.WithID(productId);

        //Yeni Userpref kaydedilecek.
        GameData.SingleInstance.CurrentUserPref.RemoveAdsPurchased = true;
        IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);
        EnableBuyModal();
        HideLoading();
        ShowMessage(LocalizationService.Instance.GetTextByKey("txt_Financial_RemoveAds_Success"));


        //Send Log
        GameLog.SingleInstance.LogInAppValidPurchase(currentProduct);

        //Log Remove Ads to Gems
        Analytics.CustomEvent("IAP_" + productId, new Dictionary<string, object>
  {
    { "gemCount", GameData.SingleInstance.CurrentUserPref.Gems},
    { "levelno", GameData.SingleInstance.CurrentLevel},
    { "rankNo", GameData.SingleInstance.CurrentUserPref.ShamanRank},
    { "Charger", GameData.SingleInstance.CurrentGameBoosters.BoosterList[0].Count},
    { "Collector",  GameData.SingleInstance.CurrentGameBoosters.BoosterList[1].Count},
    { "Smasher", GameData.SingleInstance.CurrentGameBoosters.BoosterList[2].Count}   ,
  });



    }

    public void UnlockGems(string productId)
    {
        Debug.Log("Called UnlockGems with : " + productId);
        Product currentProduct = m_StoreController.products.WithID(productId);

        EnableBuyModal();
        // The count comes from the case-insensitive table; for example "Gems1400" gives 1400.
        int numOfGems = howManyGemsFromProduct(productId);
        //Eski Gem tutarı log için kullanılacak daha sonra, user te eklendiğinden eski gem ile yeni gem ayırt edilemeyebilir diye eklendi.
        int oldGemCount = GameData.SingleInstance.CurrentUserPref.Gems;
        //Eski Gem tutarı ödenen işlem başarılıysa artırılır ve user prefe kaydedilir, güncelleme için.
        GameData.SingleInstance.CurrentUserPref.Gems += numOfGems;
        IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);
        GUIManager.SingleInstance.WriteBoostersGemsToGUI();

        HideLoading();
        ShowMessage(string.Format(LocalizationService.Instance.GetTextByKey("txt_Financial_GemPurchase_Success"), numOfGems));


        //Send Log
        GameLog.SingleInstance.LogInAppValidPurchase(currentProduct);


        //Log Gems with IAP
        Analytics.CustomEvent("IAP_" + productId, new Dictionary<string, object>
  {
    { "gemCount", oldGemCount},
    { "levelno", GameData.SingleInstance.CurrentLevel},
    { "rankNo", GameData.SingleInstance.CurrentUserPref.ShamanRank},
    { "Charger", GameData.SingleInstance.CurrentGameBoosters.BoosterList[0].Count},
    { "Collector",  GameData.SingleInstance.CurrentGameBoosters.BoosterList[1].Count},
    { "Smasher", GameData.SingleInstance.CurrentGameBoosters.BoosterList[2].Count}   ,
  });
    }

    /// <summary>
    /// The id is lowercased, so "Gems300" and "gems300" both give 300. Unknown ids, including
    /// RemoveAd, give 0, and ProcessPurchase treats that as a failed product unless the id is
    /// RemoveAd.
    /// </summary>
    private int howManyGemsFromProduct(string productId)
    {
        int howManyGems = 0;
        switch (productId.ToLower())
        {
            case "gems100":
                howManyGems = 100;
                break;
            case "gems300":
                howManyGems = 300;
                break;
            case "gems600":
                howManyGems = 600;
                break;
            case "gems1400":
                howManyGems = 1400;
                break;
            case "gems3000":
                howManyGems = 3000;
                break;
            case "gems7000":
                howManyGems = 7000;
                break;
            // Starter Package_S
            case "pack_s":
                // The starter packs are credited only as gems here: 200 for Pack_S and 400 for
                // Pack_M.
                howManyGems = 200;
                break;
            //Starter Package_M
            case "pack_m":
                howManyGems = 400;
                break;
            default:
                break;
        }
        return howManyGems;
    }


    /// <summary>
    /// Buttons left unassigned in the inspector are skipped. The starter-pack buttons are not in
    /// this list, and exceptions are swallowed so a UI problem cannot interrupt the purchase flow.
    /// </summary>
    void DisableBuyModal()
    {
        try
        {
            Debug.Log("DisableBuyModal called..");
            if (btnBuyGemPack1 != null) { btnBuyGemPack1.GetComponent<Button>().interactable = false; }
            if (btnBuyGemPack2 != null) { btnBuyGemPack2.GetComponent<Button>().interactable = false; }
            if (btnBuyGemPack3 != null) { btnBuyGemPack3.GetComponent<Button>().interactable = false; }
            if (btnBuyGemPack4 != null) { btnBuyGemPack4.GetComponent<Button>().interactable = false; }
            if (btnBuyGemPack5 != null) { btnBuyGemPack5.GetComponent<Button>().interactable = false; }
            if (btnBuyGemPack6 != null) { btnBuyGemPack6.GetComponent<Button>().interactable = false; }
            if (btnRemoveAds != null) { btnRemoveAds.GetComponent<Button>().interactable = false; }
        }
        catch (Exception)
        {
            // Fail Silently
        }
    }

    void EnableBuyModal()
    {
        try
        {
            Debug.Log("EnableBuyModal called");

            // The loading panel is hidden too, so every path that re-enables buying also clears
            // the spinner.
            pnlBuyGemsLoading.SetActive(false);
            if (btnBuyGemPack1 != null) { btnBuyGemPack1.GetComponent<Button>().interactable = true; }
            if (btnBuyGemPack2 != null) { btnBuyGemPack2.GetComponent<Button>().interactable = true; }
            if (btnBuyGemPack3 != null) { btnBuyGemPack3.GetComponent<Button>().interactable = true; }
            if (btnBuyGemPack4 != null) { btnBuyGemPack4.GetComponent<Button>().interactable = true; }
            if (btnBuyGemPack5 != null) { btnBuyGemPack5.GetComponent<Button>().interactable = true; }
            if (btnBuyGemPack6 != null) { btnBuyGemPack6.GetComponent<Button>().interactable = true; }
            if (btnRemoveAds != null) { btnRemoveAds.GetComponent<Button>().interactable = true; }
        }
        catch (Exception)
        {
            // Fail Silently
        }
    }

    /// <summary>
    /// Loading is hidden first so the loading and message panels are never both up. The message is
    /// dropped when the panel cannot be found.
    /// </summary>
    void ShowMessage(string message)
    {
        Debug.Log("Called: ShowMessage(" + message + ")");
        HideLoading();
        if (pnlBuyGemsMessage != null)
        {
            pnlBuyGemsMessage.SetActive(true);
            txtBuyGemsMessage.GetComponent<Text>().text = message;
        }
    }

    public void HideMessage()
    {
        Debug.Log("Called: HideMessage");
        HideLoading();
        pnlBuyGemsMessage.SetActive(false);
    }

    void ShowLoading()
    {
        Debug.Log("Called ShowLoading");
        // If message is being showed, Don't show loading, it will cause loop.
        if (pnlBuyGemsMessage != null && pnlBuyGemsMessage.activeSelf)
        {
            Debug.Log("ShowLoading will not run because message is active ");
            return;
        }

        // This assumes the panel lookup succeeded, because pnlBuyGemsLoading is not null-checked
        // on this path.
        pnlBuyGemsLoading.SetActive(true);
        txtBuyGemsLoading.GetComponent<Text>().text = LocalizationService.Instance.GetTextByKey("txt_Financial_Loading2");
    }

    void HideLoading()
    {
        Debug.Log("HideLoading() of Purchaser, pnlBuyGemsLoading is null?" + (pnlBuyGemsLoading == null));
        if (pnlBuyGemsLoading != null)
        {
            pnlBuyGemsLoading.SetActive(false);
        }
    }

    public void btn_ShowVideoAds_Clicked()
    {
        if (AMR.AMRSDK.isRewardedVideoReady())
        {
            Debug.Log("AMR Rewarded Available!!");

            // The callbacks are registered again before every show. This binds them to this
            // Purchaser instance at the moment the ad starts.
            AMR.AMRSDK.setOnRewardedVideoReady(OnVideoReady);
            AMR.AMRSDK.setOnRewardedVideoFail(OnVideoFail);
            AMR.AMRSDK.setOnRewardedVideoDismiss(OnVideoDismiss);
            AMR.AMRSDK.setOnRewardedVideoComplete(OnVideoComplete);

            AMR.AMRSDK.showRewardedVideo();
            // This marks an ad as in flight; only OnVideoComplete turns it true.
            rewardedVideoComplete = false;
        }
        else
        {
            // Loading starts here so that a later click may find an ad ready.
            AMR.AMRSDK.loadRewardedVideo();
            Debug.Log("AMR Rewarded Not available");
            ShowMessage(LocalizationService.Instance.GetTextByKey("txt_Financial_NoAdsAvailable"));
        }
    }

    // Tells that Video is Ready to show User
    public void OnVideoReady(string networkName)
    {
        Debug.Log("OnVideoReady network:" + networkName);
    }

    // Tells that Failed to show User Video
    public void OnVideoFail(string error)
    {
        Debug.Log("OnVideoFail: " + error);
        ShowMessage(LocalizationService.Instance.GetTextByKey("txt_Financial_NoAdsAvailable"));
    }

    // Tells that user closed the ad without completing it
    // That means that they don't get their reward
    // Note: this event fires even when the ad was successfully watched
    // OnVideoComplete will fire first
    public void OnVideoDismiss(string message)
    {
        Debug.Log("OnVideoDismiss: " + message);
        // Dismiss also fires after a fully watched ad, with OnVideoComplete arriving first. Only a
        // true value pays out; null or false counts as skipped.
        if (!rewardedVideoComplete.HasValue || !rewardedVideoComplete.Value)
        {
            // User skipped ad
            ShowMessage(LocalizationService.Instance.GetTextByKey("txt_Financial_AdSkipped"));
            // It is reset to null so a repeated dismiss cannot be judged against the old state.
            rewardedVideoComplete = null;
        }
        else if (rewardedVideoComplete.Value)
        {
            // User watched ad
            FinancialHelper.SingleInstance.AddPlayerGems_NoPurchase(10);
            ShowMessage(LocalizationService.Instance.GetTextByKey("txt_Financial_AdSuccess"));
            GUIManager.SingleInstance.WriteBoostersGemsToGUI();
            GameLog.SingleInstance.VideoWatched();
            // The next ad is preloaded only when none is ready yet.
            if (!AMR.AMRSDK.isRewardedVideoReady())
            {
                AMR.AMRSDK.loadRewardedVideo();
            }
            // The flag is cleared after paying, so a second dismiss event shows the skipped
            // message instead of granting another 10 gems.
            rewardedVideoComplete = null;
        }
    }

    // Tells that User completed the Video
    public void OnVideoComplete(string message)
    {
        Debug.Log("OnVideoComplete: " + message);
        rewardedVideoComplete = true;
    }

    //Loading sırasında arkaplan işleme takılı kalabilir yolunu açmak amaçlanmıştır.
    public void btn_HideLoadingClicked()
    {
        // This gives the player a way out if a purchase leaves the loading panel up with no
        // callback arriving.
        HideLoading();
        EnableBuyModal();
    }

    public void btn_HideShopClicked()
    {
        SingletonManager.Instance.CanvasManager.HideBuyGemsModal();
    }

    /// <summary>
    /// All nine ids must be present in the collection. Each localized price string is stored under
    /// its general id so the next launch can show it before the store connects.
    /// </summary>
    public void SaveCacheAndSetPrices(ProductCollection productCollection)
    {
        PlayerPrefs.SetString("Gems100", productCollection.WithID("Gems100").metadata.localizedPriceString);
        PlayerPrefs.SetString("Gems300", productCollection.WithID("Gems300").metadata.localizedPriceString);
        PlayerPrefs.SetString("Gems600", productCollection.WithID("Gems600").metadata.localizedPriceString);
        PlayerPrefs.SetString("Gems1400", productCollection.WithID("Gems1400").metadata.localizedPriceString);
        PlayerPrefs.SetString("Gems3000", productCollection.WithID("Gems3000").metadata.localizedPriceString);
        PlayerPrefs.SetString("Gems7000", productCollection.WithID("Gems7000").metadata.localizedPriceString);

        PlayerPrefs.SetString("Pack_S", productCollection.WithID("Pack_S").metadata.localizedPriceString);
        PlayerPrefs.SetString("Pack_M", productCollection.WithID("Pack_M").metadata.localizedPriceString);

        PlayerPrefs.SetString("RemoveAd", productCollection.WithID("RemoveAd").metadata.localizedPriceString);
        SetGUIPricesFromCache();
    }

    public void SetGUIPricesFromCache()
    {
        // These keys exist only after one successful initialization. Until then the labels keep
        // their scene text.
        if (PlayerPrefs.HasKey("Gems100") && txtGemCostPack1 != null)
        {
            txtGemCostPack1.GetComponent<Text>().text = PlayerPrefs.GetString("Gems100");
        }
        if (PlayerPrefs.HasKey("Gems300") && txtGemCostPack2 != null)
        {
            txtGemCostPack2.GetComponent<Text>().text = PlayerPrefs.GetString("Gems300");
        }

        if (PlayerPrefs.HasKey("Gems600") && txtGemCostPack3 != null)
        {
            txtGemCostPack3.GetComponent<Text>().text = PlayerPrefs.GetString("Gems600");
        }
        if (PlayerPrefs.HasKey("Gems1400") && txtGemCostPack4 != null)
        {
            txtGemCostPack4.GetComponent<Text>().text = PlayerPrefs.GetString("Gems1400");
        }
        if (PlayerPrefs.HasKey("Gems3000") && txtGemCostPack5 != null)
        {
            txtGemCostPack5.GetComponent<Text>().text = PlayerPrefs.GetString("Gems3000");
        }
        if (PlayerPrefs.HasKey("Gems7000") && txtGemCostPack6 != null)
        {
            txtGemCostPack6.GetComponent<Text>().text = PlayerPrefs.GetString("Gems7000");
        }
        if (PlayerPrefs.HasKey("Pack_S") && txtGemCostPack_S != null)
        {
            txtGemCostPack_S.GetComponent<Text>().text = PlayerPrefs.GetString("Pack_S");
        }
        if (PlayerPrefs.HasKey("Pack_M") && txtGemCostPack_M != null)
        {
            txtGemCostPack_M.GetComponent<Text>().text = PlayerPrefs.GetString("Pack_M");
        }
        if (PlayerPrefs.HasKey("RemoveAd") && txtCostRemoveAds != null)
        {
            txtCostRemoveAds.GetComponent<Text>().text = PlayerPrefs.GetString("RemoveAd");
        }
    }


}
