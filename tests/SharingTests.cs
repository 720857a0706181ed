/*
 * Sharing a 250 score logs its analytics and hides the share button and the game-over balloon; one
 * frame later a 600x300 image is shared with the store link, and the button returns after five
 * seconds. Sharing the game alone shares the store link.
 */
using UnityEngine;
using Xunit;

public class SharingTests : GameTest
{
    [Fact]
    public void ShareClickedSharesTheGameOverAreaWithTheScoreAndShowsTheButtonAgainAfterFiveSeconds()
    {
        Scene.Deliver("GameData.CurrentScore 250");
        Sharing sharing = Script<Sharing>();
        sharing.Share_Clicked();

        Assert.Contains("Analytics event Scoreshared: shared=True", Log.ToString());
        Assert.Contains("Analytics hit Social/Scoreshared label \"\" value 250", Log.ToString());
        Assert.False(sharing.btnShareToHide.activeSelf);
        Assert.False(Canvas.imgBaloonGameOverFull.activeSelf);
        Assert.DoesNotContain("image", Log.ToString());

        Engine.Frame();
        Assert.Contains(GameData.SingleInstance.GameRateUrlIOS + "\", image 600x300", Log.ToString());

        // 4.9 and then 0.1 seconds test the five-second wait from both sides.
        Engine.RunSeconds(4.9);
        Assert.False(sharing.btnShareToHide.activeSelf);
        Engine.RunSeconds(0.1);
        Assert.True(sharing.btnShareToHide.activeSelf);
    }

    [Fact]
    public void ShareTheGameSharesTheStoreLink()
    {
        Scene.Deliver("Sharing.ShareTheGame");

        Assert.Contains(" : " + GameData.SingleInstance.GameRateUrlIOS + "\"", Log.ToString());
    }
}
