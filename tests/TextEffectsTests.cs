/*
 * Drives the text effects through scene messages and direct calls, then advances the engine clock
 * and checks label text, position, alpha and active state on both sides of each expected timing
 * point. The tests use the Scene, Engine, Canvas and Log members inherited from GameTest.
 * SceneHostTests checks the message host itself: a line naming no method is logged and skipped,
 * and Screen lists only active labels.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TextEffectsTests : GameTest
{
    static TextMeshProHelper Helper => Script<TextMeshProHelper>();

    [Fact]
    public void RemainingTimeReadsMinutesAndTwoDigitSeconds()
    {
        // 125 seconds is 2 minutes and 5 seconds, so the expected "2:05" shows the seconds padded
        // to two digits.
        Scene.Deliver("TextMeshProHelper.UpdateTimeRemainingOnGUI 125");

        Assert.Equal("2:05", Scene.TextOf(Canvas.txtRemainingTime_TopMenu));
    }

    [Fact]
    public void GemBonusRisesOneUnitAndFadesOverTwoSecondsThenIsDestroyed()
    {
        // A count of 1 is checked for the singular "gem", then that clone is destroyed so the
        // later Find can only match the clone made for 5.
        Helper.PopGemBonusAnimation(1);
        GameObject single = GameObject.Find("RisingPointGemEarned(Clone)");
        Assert.Equal("Earned 1 gem", Scene.TextOf(single));
        Object.Destroy(single);
        Helper.PopGemBonusAnimation(5);
        // Unity's Destroy takes effect at the end of the frame, so one frame is run before the
        // clone is looked up by name.
        Engine.Frame();
        GameObject clone = GameObject.Find("RisingPointGemEarned(Clone)");
        Assert.Equal("Earned 5 gems", Scene.TextOf(clone));
        float startY = clone.transform.localPosition.y;

        Engine.RunSeconds(1);
        // At 1 of the 2 seconds the clone should be about halfway: risen roughly 0.5 of its one
        // unit and neither opaque nor clear. The ranges leave room for frame timing.
        Assert.InRange(clone.transform.localPosition.y - startY, 0.45f, 0.55f);
        Assert.InRange(clone.GetComponent<TMPro.TextMeshPro>().color.a, 0.1f, 0.9f);

        // 1.1 more seconds passes the two-second mark with a margin, and by then the clone must be
        // gone.
        Engine.RunSeconds(1.1);
        Assert.Null(GameObject.Find("RisingPointGemEarned(Clone)"));
    }

    [Fact]
    public void ComboMultiplierShowsItsCaptionFadesAfterItsTimeAndLogsOnlyAboveEight()
    {
        GameObject multiplier = SingletonManager.Instance.Main.RisingPointTextMultiplier.gameObject;
        Scene.Deliver("TextMeshProHelper.PopRisingPointMultiplier 12");
        // The caption key is built from the multiplier, so 12 reads "x12" over the text for
        // txt_Combo_12.
        Assert.Equal("x12\n" + Localized("txt_Combo_12"), Scene.TextOf(multiplier));
        Assert.Contains("Analytics hit Game/ComboMoves label \"\" value 12", Log.ToString());
        Assert.NotNull(GameObject.Find("Effect_FireworksGreen(Clone)"));

        // The label is still active at 6.1 s and inactive at 6.4 s, which brackets its hide time.
        Engine.RunSeconds(6.1);
        Assert.True(multiplier.activeSelf);
        Engine.RunSeconds(0.3);
        Assert.False(multiplier.activeSelf);

        // The log is cleared so the DoesNotContain check only sees output from the multiplier of
        // 3. That value gets no caption, and the label comes back fully opaque after the earlier
        // fade.
        Log.GetStringBuilder().Clear();
        Scene.Deliver("TextMeshProHelper.PopRisingPointMultiplier 3");
        Assert.Equal("x3", Scene.TextOf(multiplier));
        Assert.Equal(1f, multiplier.GetComponent<Text>().color.a);
        Assert.DoesNotContain("ComboMoves", Log.ToString());
    }

    [Fact]
    public void ScoreCountsUpFromTheShownNumberToTheCurrentScore()
    {
        // Seeding the label with 40 sets where the count starts. At 0.6 s any value strictly
        // between 40 and 240 passes, and by 1.1 s the label must read exactly 240.
        Canvas.txtCurrentScore.GetComponent<TMPro.TextMeshProUGUI>().text = "40";
        Scene.Deliver("GameData.CurrentScore 240");
        Scene.Deliver("TextMeshProHelper.WriteCurrentScoreToGUI 240");

        Engine.RunSeconds(0.6);
        Assert.InRange(int.Parse(Scene.TextOf(Canvas.txtCurrentScore)), 41, 239);

        Engine.RunSeconds(0.5);
        Assert.Equal("240", Scene.TextOf(Canvas.txtCurrentScore));
    }

    [Fact]
    public void LevelUpSpringsRisesShowsItsSubtitleAfterOneSecondAndHidesAfterFour()
    {
        Transform title = SingletonManager.Instance.GuiEventListener.TxtLevelUp;
        Transform subtitle = SingletonManager.Instance.GuiEventListener.TxtLevelUpSubTextTitle;
        Scene.Deliver("TextMeshProHelper.PopLevelUpString 3");
        Assert.Equal(Localized("txt_Level") + " 3!", Scene.TextOf(title.gameObject));

        // At 0.9 s the title has sprung back to scale 1, to two decimals, while the subtitle is
        // still hidden. By 1.1 s the subtitle appears.
        Engine.RunSeconds(0.9);
        Assert.Equal(1f, title.localScale.x, 2);
        Assert.False(subtitle.gameObject.activeSelf);
        Engine.RunSeconds(0.2);
        Assert.True(subtitle.gameObject.activeSelf);
        // Level 3 yields "x3" followed by the points text in a smaller TextMeshPro size tag.
        Assert.Equal("x3 <size=36>" + Localized("txt_LevelUpPoints") + "</size>", Scene.TextOf(subtitle.gameObject));

        // By 4.1 s both labels are hidden and the title has risen to y 250, to one decimal.
        Engine.RunSeconds(3);
        Assert.False(title.gameObject.activeInHierarchy);
        Assert.False(subtitle.gameObject.activeInHierarchy);
        Assert.Equal(250f, title.localPosition.y, 1);
    }

    [Fact]
    public void GameStartLinesThenGoStartsPlayAfterOneSecondAndHidesTheCanvas()
    {
        // The first two lines take their text from the message argument, while the third uses the
        // localized go text.
        Scene.Deliver("TextMeshProHelper.InitGameStartLiteFirst Ready");
        Scene.Deliver("TextMeshProHelper.InitGameStartLiteSecond Steady");
        Assert.Equal("Ready", Scene.TextOf(Canvas.txtGameStartFirst));
        Assert.Equal("Steady", Scene.TextOf(Canvas.txtGameStartSecond));

        Scene.Deliver("TextMeshProHelper.InitGameStartLiteThird");
        Assert.Equal(Localized("txt_GameStartGo"), Scene.TextOf(Canvas.txtGameStartThird));
        // Play must start between 0.9 and 1.1 s after go. The canvas outlasts that moment and is
        // hidden by 1.4 s.
        Engine.RunSeconds(0.9);
        Assert.False(GameData.SingleInstance.IsGamePlaying);
        Engine.RunSeconds(0.2);
        Assert.True(GameData.SingleInstance.IsGamePlaying);
        Assert.True(Canvas.CanvasGameStartLite.activeSelf);
        Engine.RunSeconds(0.3);
        Assert.False(Canvas.CanvasGameStartLite.activeSelf);
    }

    [Fact]
    public void GameOverTextIsAnnounced()
    {
        Scene.Deliver("TextMeshProHelper.SetGameOverText Out of moves");

        Assert.Equal("Out of moves", Scene.TextOf(Canvas.txtGameOverAnnouncement));
    }

    [Fact]
    public void BoosterCountsAreWrittenInListOrderAndANegativeCountShowsZero()
    {
        // Indices 0, 1 and 2 map to the blowing, clean-colors and smash-blocks labels, and the -1
        // checks that a negative count is shown as "0".
        GameData.SingleInstance.CurrentGameBoosters.BoosterList[0].Count = 2;
        GameData.SingleInstance.CurrentGameBoosters.BoosterList[1].Count = -1;
        GameData.SingleInstance.CurrentGameBoosters.BoosterList[2].Count = 5;

        GUIManager.SingleInstance.WriteBoostersGemsToGUI();

        Assert.Equal("2", Scene.TextOf(SingletonManager.Instance.Main.txtBlowingBoosterCount));
        Assert.Equal("0", Scene.TextOf(SingletonManager.Instance.Main.txtCleanColorsBoosterCount));
        Assert.Equal("5", Scene.TextOf(SingletonManager.Instance.Main.txtSmashBlocksBoosterCount));
    }
}

public class SceneHostTests : GameTest
{
    [Fact]
    public void TheScreenListsActiveLabelsAndAnUndeliverableLineIsSaidAndSkipped()
    {
        // NoSuchMethod names no method, so that line is logged and skipped, and the following line
        // must still be delivered.
        Scene.Deliver("Purchaser.NoSuchMethod");
        Scene.Deliver("TextMeshProHelper.SetGameOverText Done");

        Assert.Contains("Cannot deliver \"Purchaser.NoSuchMethod\"", Log.ToString());
        Assert.Contains("  txtGameOverAnnouncement: Done", Scene.Screen());
        // txtBuyGemsMessage is inactive, so Screen must leave it out.
        Assert.DoesNotContain("txtBuyGemsMessage", Scene.Screen());
    }
}
