/*
 * Drives the in-app store through the scene host, with StandInStore deciding whether a purchase is
 * paid, and checks what the shop shows, saves and logs. ShopTests covers Purchaser: price caching
 * across launches, connection and payment failures, credited gem packs, remove-ads, restore and
 * the hide buttons. RemoveAdsWithoutShopTests covers PurchaserWithoutShop, whose remove-ads
 * purchase waits while the store is not ready. Each test starts from a launch that has already
 * waited for the store's answers, unless it relaunches with storeAnswers false.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests : GameTest
{
    [Fact]
    public void ShopStartShowsAndCachesThePrices_AndTheNextStartShowsTheCacheBeforeTheStoreAnswers()
    {
        // After the launch's store answers, the price is shown and the remove-ads price is cached
        // under "RemoveAd" in PlayerPrefs.
        Assert.Equal("$9.99", Scene.TextOf(Script<Purchaser>().txtGemCostPack4));
        Assert.Equal("$2.99", PlayerPrefs.GetString("RemoveAd"));

        // PlayerPrefs lives in this test's data folder and survives Launch, so without store
        // answers these prices can only be the cached ones.
        Launch(storeAnswers: false);

        Assert.Equal("$9.99", Scene.TextOf(Script<Purchaser>().txtGemCostPack4));
        Assert.Equal("$3.99", Scene.TextOf(Script<Purchaser>().txtGemCostPack_M));
    }

    [Fact]
    public void FailedConnectionHidesLoadingAndShowsTheConnectionError()
    {
        Scene.Deliver("Purchaser.BtnGemBuyPack1_Clicked");
        Assert.True(Canvas.pnlBuyGemsLoading.activeSelf);

        Scene.Deliver("Purchaser.OnInitializeFailed PurchasingUnavailable");

        Assert.False(Canvas.pnlBuyGemsLoading.activeSelf);
        Assert.Equal(Localized("txt_Financial_ConnectionError"), ShopMessage);
    }

    [Fact]
    public void UnpaidGemPackShowsLoadingThenTheErrorAndGivesTheButtonsBack()
    {
        // Called directly rather than through Click, so the state before the store answers can be
        // checked.
        Script<Purchaser>().BtnGemBuyPack3_Clicked();
        Assert.True(Canvas.pnlBuyGemsLoading.activeSelf);
        Assert.False(BuyButtonsEnabled);

        WaitForAnswers();

        Assert.Equal(Localized("txt_Financial_Error"), ShopMessage);
        Assert.False(Canvas.pnlBuyGemsLoading.activeSelf);
        Assert.True(BuyButtonsEnabled);
        Assert.Equal(0, SavedGems);
    }

    [Fact]
    public void PaidGemPackAddsItsGemsSavesThemAndSaysHowMany()
    {
        StandInStore.TakesPayment = true;
        Click("Purchaser.BtnGemBuyPack4_Clicked");
        Scene.Deliver("Purchaser.HideMessage");
        // 1600 is both packs together: the message names Pack_S's 200, which leaves 1400 from
        // Pack4.
        Click("Purchaser.BtnGemBuyPack_S_Clicked");

        Assert.Equal(1600, GameData.SingleInstance.CurrentUserPref.Gems);
        Assert.Equal(1600, SavedGems);
        Assert.Equal("1600", Scene.TextOf(Canvas.txtGems_TopMenu));
        Assert.Equal(string.Format(Localized("txt_Financial_GemPurchase_Success"), 200), ShopMessage);
        Assert.Contains("Analytics hit IAP/ValidPurchase label \"Pack_S\"", Log.ToString());
        Assert.True(BuyButtonsEnabled);

        // A relaunch reads the gems back from the saved state.
        Launch();
        Assert.Equal("1600", Scene.TextOf(Canvas.txtGems_TopMenu));
    }

    [Fact]
    public void ProcessPurchaseCreditsNothingForAnUnreadableReceiptOrAProductWithoutGems()
    {
        Purchaser purchaser = Script<Purchaser>();
        // The unreadable receipt is rejected with the invalid message; Gems50, a product without
        // gems, then ends in the plain error, and neither credits any gems.
        purchaser.ProcessPurchase(new PurchaseEventArgs(new Product(new ProductDefinition("Gems300", "gems300", ProductType.Consumable), new ProductMetadata("$2.99"), "not a receipt")));
        Assert.Equal(Localized("txt_Financial_InvalidError"), ShopMessage);

        purchaser.ProcessPurchase(new PurchaseEventArgs(new Product(new ProductDefinition("Gems50", "gems50", ProductType.Consumable), new ProductMetadata("$0.49"), "not a receipt")));
        Assert.Equal(Localized("txt_Financial_Error"), ShopMessage);
        Assert.Equal(0, GameData.SingleInstance.CurrentUserPref.Gems);
    }

    [Fact]
    public void RemoveAdsIsBoughtOnceAndSaved()
    {
        StandInStore.TakesPayment = true;
        Click("Purchaser.BtnRemoveAds_Clicked");
        Assert.Equal(Localized("txt_Financial_RemoveAds_Success"), ShopMessage);
        Assert.True(IOManager.SingleInstance.LoadUserPref().RemoveAdsPurchased);

        // Cleared so that the check below sees only the second click's log.
        Log.GetStringBuilder().Clear();
        Click("Purchaser.BtnRemoveAds_Clicked");

        Assert.Equal(Localized("txt_Financial_RemoveAds_Purchased"), ShopMessage);
        Assert.DoesNotContain("Purchasing product", Log.ToString());
    }

    [Fact]
    public void RestorePurchasesWaitsForTheStore_IsAppleOnly_AndBringsBackAPaidRemoveAds()
    {
        // Without store answers the store is not yet initialized; after them, restore is refused
        // on LinuxPlayer, the platform Launch sets.
        Launch(storeAnswers: false);
        Script<Purchaser>().RestorePurchases();
        Assert.Contains("RestorePurchases FAIL. Not initialized.", Log.ToString());

        WaitForAnswers();
        Script<Purchaser>().RestorePurchases();
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = LinuxPlayer", Log.ToString());

        StandInStore.TakesPayment = true;
        Click("Purchaser.BtnRemoveAds_Clicked");
        // Cleared in memory so that only the restore can set it again, on IPhonePlayer.
        GameData.SingleInstance.CurrentUserPref.RemoveAdsPurchased = false;
        Application.platform = RuntimePlatform.IPhonePlayer;
        Click("Purchaser.RestorePurchases");

        Assert.Contains("RestorePurchases continuing: True", Log.ToString());
        Assert.True(GameData.SingleInstance.CurrentUserPref.RemoveAdsPurchased);
    }

    [Fact]
    public void ShopPanelsHide()
    {
        // After a consumable purchase attempt, HideMessage must leave no message showing.
        Scene.Deliver("Purchaser.BuyConsumable");
        Scene.Deliver("Purchaser.HideMessage");
        Assert.Null(ShopMessage);

        Script<Purchaser>().BtnGemBuyPack2_Clicked();
        // Hiding the loading panel also gives the buy buttons back.
        Scene.Deliver("Purchaser.btn_HideLoadingClicked");
        Assert.False(Canvas.pnlBuyGemsLoading.activeSelf);
        Assert.True(BuyButtonsEnabled);

        Scene.Deliver("Purchaser.btn_HideShopClicked");
        Assert.False(Canvas.pnlBuyGemsModal.activeSelf);
    }

    [Fact]
    public void SampleProductsThatNoBuilderAddsEndInTheError()
    {
        Scene.Deliver("Purchaser.BuySubscription");
        Assert.Equal(Localized("txt_Financial_Error"), ShopMessage);

        // Hidden first so that the next assertion reads PurchaserWithoutShop's own message.
        Scene.Deliver("PurchaserWithoutShop.HideMessage");
        Scene.Deliver("PurchaserWithoutShop.BuyNonConsumable");
        Assert.Equal(Localized("txt_Financial_Error"), ShopMessage);
    }
}

public class RemoveAdsWithoutShopTests : GameTest
{
    [Fact]
    public void WithTheStoreReadyThePurchaseStarts_AndOnceBoughtItSaysSo()
    {
        // With the store ready but payment refused, the purchase starts and ends in the plain
        // error.
        Click("PurchaserWithoutShop.Btn_RemoveAdsClicked");
        Assert.Contains("Purchasing product asychronously: 'RemoveAd'", Log.ToString());
        Assert.Equal(Localized("txt_Financial_Error"), ShopMessage);

        StandInStore.TakesPayment = true;
        Scene.Deliver("PurchaserWithoutShop.HideMessage");
        Click("PurchaserWithoutShop.Btn_RemoveAdsClicked");
        Assert.Equal(Localized("txt_Financial_RemoveAds_Success"), ShopMessage);
        Assert.True(IOManager.SingleInstance.LoadUserPref().RemoveAdsPurchased);

        // A third click finds remove-ads already bought.
        Click("PurchaserWithoutShop.Btn_RemoveAdsClicked");
        Assert.Equal(Localized("txt_Financial_RemoveAds_Purchased"), ShopMessage);
    }

    [Fact]
    public void WithTheStoreNotReadyLoadingShowsAndOnInitializedResumesThePurchase()
    {
        Launch(storeAnswers: false);
        StandInStore.TakesPayment = true;
        // The store has not answered yet, so the click shows loading; the store's later
        // initialization resumes this purchase.
        Script<PurchaserWithoutShop>().Btn_RemoveAdsClicked();
        Assert.True(Canvas.pnlBuyGemsLoading.activeSelf);

        WaitForAnswers();

        Assert.Equal(Localized("txt_Financial_RemoveAds_Success"), ShopMessage);
        Assert.True(GameData.SingleInstance.CurrentUserPref.RemoveAdsPurchased);
    }

    [Fact]
    public void AFailedInitializationWhileWaitingShowsTheConnectionError()
    {
        Launch(storeAnswers: false);
        Script<PurchaserWithoutShop>().Btn_RemoveAdsClicked();

        Scene.Deliver("PurchaserWithoutShop.OnInitializeFailed NoProductsAvailable");

        Assert.False(Canvas.pnlBuyGemsLoading.activeSelf);
        Assert.Equal(Localized("txt_Financial_ConnectionError"), ShopMessage);
    }
}
