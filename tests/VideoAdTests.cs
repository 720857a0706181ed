/*
 * Checks rewarded videos started from VideoAd and from the shop's Purchaser button. A first
 * request finds no video, and a Click afterwards plays one that saves ten gems, updates the top
 * menu gem label and logs an analytics hit. Skipped, repeated and failed videos must grant nothing
 * beyond that. VideoMessage reads the message text only while its panel is active and is null
 * otherwise.
 */
using AMR;
using UnityEngine;
using Xunit;

public class VideoAdTests : GameTest
{
    static string VideoMessage => Script<VideoAd>().pnlVideoAdMessage.activeSelf ? Scene.TextOf(Script<VideoAd>().txtVideoMessage) : null;

    [Fact]
    public void FirstClickFindsNoVideo_TheNextPlaysItAndGivesTenGems()
    {
        Scene.Deliver("VideoAd.btn_WatchVideoAdClicked");
        Assert.Equal(Localized("txt_Financial_NoAdsAvailable"), VideoMessage);
        Assert.Equal(0, SavedGems);

        Click("VideoAd.btn_WatchVideoAdClicked");

        Assert.Equal(Localized("txt_Financial_AdSuccess"), VideoMessage);
        Assert.Equal(10, SavedGems);
        Assert.Equal("10", Scene.TextOf(Canvas.txtGems_TopMenu));
        Assert.Contains("Analytics hit Ads/VideoWatched", Log.ToString());
        // After a successful video, another rewarded video is reported ready.
        Assert.True(AMRSDK.isRewardedVideoReady());

        Scene.Deliver("VideoAd.HideMessage");
        Assert.Null(VideoMessage);
    }

    [Fact]
    public void SkippedRepeatedAndFailedVideosGiveNothing()
    {
        VideoAd videoAd = Script<VideoAd>();
        videoAd.btn_WatchVideoAdClicked();
        videoAd.btn_WatchVideoAdClicked();
        videoAd.OnVideoDismiss("closed early");
        Assert.Equal(Localized("txt_Financial_AdSkipped"), VideoMessage);
        Assert.Equal(0, SavedGems);

        // Once pending answers arrive, ten gems are saved. A second dismiss shows the skipped
        // message again and leaves the total at ten.
        WaitForAnswers();
        Assert.Equal(10, SavedGems);
        videoAd.OnVideoDismiss("dismissed again");
        Assert.Equal(Localized("txt_Financial_AdSkipped"), VideoMessage);
        Assert.Equal(10, SavedGems);

        // A failed load shows the same no-ads message as the first click.
        videoAd.OnVideoFail("no fill");
        Assert.Equal(Localized("txt_Financial_NoAdsAvailable"), VideoMessage);
    }

    [Fact]
    public void TheShopsVideoButtonGivesTenGemsInTheShopsPanel()
    {
        Scene.Deliver("Purchaser.btn_ShowVideoAds_Clicked");
        Assert.Equal(Localized("txt_Financial_NoAdsAvailable"), ShopMessage);

        Click("Purchaser.btn_ShowVideoAds_Clicked");

        Assert.Equal(Localized("txt_Financial_AdSuccess"), ShopMessage);
        Assert.Equal(10, SavedGems);
        Assert.Equal("10", Scene.TextOf(Canvas.txtGems_TopMenu));
    }
}
