/*
 * Drives the in-game text feedback: a minutes:seconds timer, floating gem and combo pop-ups, a
 * counting score, the level-up banner, the start sequence and booster counters. Every method
 * reaches its targets through SingletonManager.Instance, so those canvas and main references must
 * be assigned before any call. Animations run through iTween, and lambdas capture a local Color
 * copy that each onupdate changes and writes back, so a fade keeps the original RGB. The combo
 * text and the score text are single shared objects, so their running tweens are stopped before
 * new ones start.
 */
using System;
using UnityEngine;
using TMPro;

public class TextMeshProHelper : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void UpdateTimeRemainingOnGUI(int time)
	{
		// Integer division happens before the float assignment, so minutes is always whole; for
		// 125 seconds this gives 2 and 5, shown as "2:05".
		float minutes = time / 60;
		float seconds = time % 60;
		TextMeshProUGUI tmpTimeRemaining = SingletonManager.Instance.CanvasManager.txtRemainingTime_TopMenu.GetComponent<TextMeshProUGUI>();
		tmpTimeRemaining.text = (minutes) + ":" + ((seconds < 10) ? "0" + seconds : seconds.ToString());
	}

    public void PopGemBonusAnimation(int gemsEarned)
    {
        // The int overload of Random.Range excludes its upper bound, so the offset is -3 to 0 and
        // y lands between 5 and 8.
        float y = 8f + UnityEngine.Random.Range(-3, 1);

        Transform instantiatedObject = UnityEngine.Object.Instantiate(SingletonManager.Instance.Main.RisingPointGemEarned, new Vector3(3.5f, y, -5f), Quaternion.identity);
        // The plural is added only above 1: 1 gives "Earned 1 gem", 3 gives "Earned 3 gems", and 0
        // gives "Earned 0 gem".
        instantiatedObject.GetComponent<TextMeshPro>().text = ("Earned " + gemsEarned +" gem" + ((gemsEarned > 1) ? "s" : string.Empty));

        Vector3 initialPosition = instantiatedObject.localPosition;
        Color initialColor = instantiatedObject.GetComponent<TextMeshPro>().color;

        // Both tweens on this object last 2 seconds: this one lifts it one unit linearly and
        // destroys it on completion, while the next fades its alpha from 1 to 0.
        iTween.ValueTo(instantiatedObject.gameObject, iTween.Hash("from", instantiatedObject.localPosition.y, "to", (instantiatedObject.localPosition.y + 1f), "time", 2f, "easeType", iTween.EaseType.linear, "onupdate", (Action<object>)((newVal) =>
            {
                instantiatedObject.localPosition = new Vector3(initialPosition.x, (float)newVal, initialPosition.z);
            }), "oncomplete", (Action<object>)((newVal) =>
            {
                UnityEngine.Object.DestroyImmediate(instantiatedObject.gameObject);
            })));
        // The fade has no oncomplete; removal is left to the position tween above.
        iTween.ValueTo(instantiatedObject.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 2f, "easeType", iTween.EaseType.easeOutQuad, "onupdate", (Action<object>)((newVal) =>
            {
                initialColor.a = (float)newVal;
                instantiatedObject.GetComponent<TextMeshPro>().color = initialColor;
            })));
    }

    public void PopRisingPointMultiplier(int multiplier)
    {
        bool isClassicOnline = GameData.SingleInstance.GameMode == GameModeEnum.CLASSIC;

        string comboText = string.Empty;
        // Only 2, 4, 8, 12, 16, 20 and 24 get a localized caption; any other value shows just "x"
        // and the number, so 6 becomes "x6". Case 24 also sets its caption to size 40 through rich
        // text.
        switch (multiplier)
        {
            case 2: comboText = "x2\n" + MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Combo_2"); break;
            case 4: comboText = "x4\n" + MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Combo_4"); break;
            case 8: comboText = "x8\n" + MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Combo_8"); break;
            case 12: comboText = "x12\n" + MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Combo_12"); break;
            case 16: comboText = "x16\n" + MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Combo_16"); break;
            case 20: comboText = "x20\n" + MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Combo_20"); break;
            case 24: comboText = "x24\n<size=40>" + MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Combo_24") + "</size>"; break;

            default: comboText = "x" + multiplier; break;
        }
    
        // A pop arriving while an earlier one is still visible stops that one's tweens before
        // reusing the object; otherwise the old fade and its deactivate-on-complete would keep
        // acting on the new text.
        if(SingletonManager.Instance.Main.RisingPointTextMultiplier.gameObject.activeSelf)
        {
            iTween.Stop(SingletonManager.Instance.Main.RisingPointTextMultiplier.gameObject);
        }
        
        // Pop the multiplier text
        SingletonManager.Instance.Main.RisingPointTextMultiplier.gameObject.SetActive(true);
        Transform textMultiplier = SingletonManager.Instance.Main.RisingPointTextMultiplier;
        textMultiplier.GetComponent<UnityEngine.UI.Text>().text = comboText;
        Vector3 initialPosition = textMultiplier.localPosition;
        Color initialColor = textMultiplier.GetComponent<UnityEngine.UI.Text>().color;
        // An earlier fade leaves the shared text transparent, so it pops at full alpha.
        initialColor.a = 1f;
        textMultiplier.GetComponent<UnityEngine.UI.Text>().color = initialColor;
        // Fades the text after a half-second delay and then deactivates it; the duration grows
        // with the multiplier, capped at 24, so 8 gives 1 + 3.2 = 4.2 seconds and 30 gives 1 + 9.6
        // = 10.6.
        iTween.ValueTo(
            textMultiplier.gameObject, 
            iTween.Hash(
                "name", "iTweenRisingPointTextMultiplierFadeOut",
                "from", 1f,
                "to", 0f, 
                "delay", 0.5f,
                "time", (1f + (0.4f * ((multiplier >= 24) ? 24 : multiplier))), 
                "easeType", iTween.EaseType.easeInExpo, 
                "onupdate", (Action<object>)((newVal) =>
                    {
                        initialColor.a = (float)newVal;
                        textMultiplier.GetComponent<UnityEngine.UI.Text>().color = initialColor;
                    }),
                "oncomplete", (Action<object>)((newVal) =>
                    {
                        textMultiplier.gameObject.SetActive(false);
                    })));

        // The firework spawns at a random offset to the right of and below the text's world
        // position, at a fixed z of -4.
        Vector3 effectPosition = new Vector3(textMultiplier.position.x + (UnityEngine.Random.Range(1.1f,1.4f)), textMultiplier.position.y - (UnityEngine.Random.Range(1.1f,1.5f)), -4f);
        Debug.Log("Combo firework position : " + effectPosition.ToString());
        UnityEngine.Object.Instantiate(SingletonManager.Instance.Main.Effect_FireworksGreen, effectPosition, Quaternion.identity);

        // LOGGING
        if(multiplier > 8)
        {
            // Only combos above 8 are logged, so x12 and higher.
            GameLog.SingleInstance.LogComboMoves(multiplier);
        }
    }

    public void WriteCurrentScoreToGUI(int score)
    {
        // Stopping first keeps an earlier count-up from writing over this one. The start value is
        // read back from the displayed text, so that text must hold a plain integer or Int32.Parse
        // throws.
        iTween.Stop(SingletonManager.Instance.CanvasManager.txtCurrentScore);
        // The callbacks are passed by name to ScriptGameObjectGameCenter, so a component there
        // must have methods with these exact names; the count runs for 0.8 seconds after a 0.2
        // second delay.
        iTween.ValueTo(SingletonManager.Instance.CanvasManager.txtCurrentScore, iTween.Hash("from", Int32.Parse(SingletonManager.Instance.CanvasManager.txtCurrentScore.GetComponent<TextMeshProUGUI>().text), "to", GameData.SingleInstance.CurrentScore, "delay", 0.2f, "time", .8f, "easetype", iTween.EaseType.linear, "onupdatetarget", SingletonManager.Instance.GuiEventListener.ScriptGameObjectGameCenter, "onupdate", "tweenOnUpdateCallBackWriteCurrentScoreTMP", "oncompletetarget", SingletonManager.Instance.GuiEventListener.ScriptGameObjectGameCenter, "oncomplete", "tweenOnCompleteCallBackWriteCurrentScoreTMP"));
    }

    /// <summary>
    /// Receives a float: the tween turns its int from and to values into floats.
    /// </summary>
    public void tweenOnUpdateCallBackWriteCurrentScoreTMP(float val)
    {
		// The cast truncates, so 1499.7 shows as 1499.
		SingletonManager.Instance.CanvasManager.txtCurrentScore.GetComponent<TMPro.TextMeshProUGUI>().text = ((int)val).ToString();
    }
    public void tweenOnCompleteCallBackWriteCurrentScoreTMP()
    {
		// Writing the stored score at the end makes the final text exact, whatever value the last
		// update truncated.
		SingletonManager.Instance.CanvasManager.txtCurrentScore.GetComponent<TMPro.TextMeshProUGUI>().text = GameData.SingleInstance.CurrentScore.ToString();
    }

    public void PopLevelUpString(int currentLevel)
    {
        string levelUpSubTextTitle = "x" + currentLevel + " <size=36>" + MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_LevelUpPoints") + "</size>";
        string textToDisplay = MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Level") + " " + currentLevel + "!";

        Transform levelUpText = SingletonManager.Instance.GuiEventListener.TxtLevelUp;
        levelUpText.gameObject.SetActive(true);

        // The banner restarts at local y 186, squashed to 0.1 by 0.2, springs to full scale in
        // half a second, and rises to y 250 over 4 seconds before hiding itself.
        levelUpText.localPosition = new Vector3(0f, 186f, -3f);

        levelUpText.GetComponent<UnityEngine.UI.Text>().text = textToDisplay;
        levelUpText.localScale = new Vector3(.1f, .2f, 1f);
        iTween.ScaleTo(levelUpText.gameObject, iTween.Hash("x", 1f, "y", 1f, "time", .5f, "easetype", iTween.EaseType.easeOutElastic));
        iTween.MoveTo(levelUpText.gameObject, iTween.Hash("position", new Vector3(0f, 250f, -3f), "time", 4f, "easeType", iTween.EaseType.linear, "islocal", true, "oncomplete", (Action<object>)((newVal) =>
            {
                levelUpText.gameObject.SetActive(false);
            })));

        Transform subTextTitle = SingletonManager.Instance.GuiEventListener.TxtLevelUpSubTextTitle;
        // The subtitle starts hidden in half-transparent white; the value tween waits 1 second,
        // shows it in onstart, then raises alpha from 0.5 to 1 over 1 second. That tween is
        // attached to the banner object, not to the subtitle.
        subTextTitle.gameObject.SetActive(false);
        subTextTitle.GetComponent<UnityEngine.UI.Text>().text = levelUpSubTextTitle;
        Color tmpColor = Color.white;
        tmpColor.a = .5f;
        subTextTitle.GetComponent<UnityEngine.UI.Text>().color = tmpColor;
        iTween.ValueTo(levelUpText.gameObject, iTween.Hash("from", .5f, "to", 1f, "time", 1f, "delay", 1f, "onstart", (Action<object>)((newVal) =>
            {
                subTextTitle.gameObject.SetActive(true);
            }), "onupdate", (Action<object>)((newVal) =>
            {
                tmpColor.a = (float)newVal;
                subTextTitle.GetComponent<UnityEngine.UI.Text>().color = tmpColor;
            })));
    }

    /// <summary>
    /// Inits the game start line first.
    /// </summary>
    /// <param name="startLineFirst">Start line first.</param>
    public void InitGameStartLiteFirst(string startLineFirst)
    {
        SingletonManager.Instance.CanvasManager.txtGameStartFirst.GetComponent<UnityEngine.UI.Text>().text = startLineFirst;
    }

    /// <summary>
    /// Inits the game start line second.
    /// </summary>
    /// <param name="startLineSecond">Start line second.</param>
    public void InitGameStartLiteSecond(string startLineSecond)
    {
        SingletonManager.Instance.CanvasManager.txtGameStartSecond.GetComponent<UnityEngine.UI.Text>().text = startLineSecond;
    }

    /// <summary>
    /// Inits the game start lite third.
    /// </summary>
    public void InitGameStartLiteThird()
    {
        // Resetting to opaque white undoes the alpha left at 0 by a previous run of the fade
        // below.
        Color white = Color.white;
        UnityEngine.UI.Text thirdText = SingletonManager.Instance.CanvasManager.txtGameStartThird.GetComponent<UnityEngine.UI.Text>();
        thirdText.color = white;
        thirdText.text = MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_GameStartGo");
		
        // The text grows to 1.2 in half a second; after a 1 second delay, onstart starts gameplay
        // while the text fades from 1 to 0 over 0.3 seconds, and on completion the whole start
        // canvas is deactivated.
        iTween.ScaleTo(SingletonManager.Instance.CanvasManager.txtGameStartThird, iTween.Hash("x", 1.2f, "y", 1.2f, "time", .5f, "easetype", iTween.EaseType.easeOutElastic));
        iTween.ValueTo(SingletonManager.Instance.CanvasManager.txtGameStartThird.gameObject, iTween.Hash("from", 1d, "to", 0, "time", 0.3f, "delay", 1f, "onstart", (Action<object>)((newVal) =>
            {
                SingletonManager.Instance.CanvasManager.OnLevelStartClicked_StartGamePlay();
            }), "onupdate", (Action<object>)((newVal) =>
            {
                white.a = (float)newVal;
                thirdText.color = white;
            }), "oncomplete", (Action<object>)((newVal) =>
            {
                SingletonManager.Instance.CanvasManager.CanvasGameStartLite.SetActive(false);
            })));
    }

    public void SetGameOverText(string text)
    {
        SingletonManager.Instance.CanvasManager.txtGameOverAnnouncement.GetComponent<UnityEngine.UI.Text>().text = text;
    }


    #region " Set Remaining Item "

    public void SetBlowingBoosterCount(int count)
    {
        // Negative counts are clamped, so the counter shows 0 rather than a minus sign; the two
        // setters below do the same for their counters.
        if (count < 0)
            count = 0;

        SingletonManager.Instance.Main.txtBlowingBoosterCount.GetComponent<TMPro.TextMeshProUGUI>().text = count.ToString();
    }
    public void SetCleanColorBoosterCount(int count)
    {
        if (count < 0)
            count = 0;

        SingletonManager.Instance.Main.txtCleanColorsBoosterCount.GetComponent<TMPro.TextMeshProUGUI>().text = count.ToString();
    }
    public void SetSmashBlocksBoosterCount(int count)
    {
        if (count < 0)
            count = 0;

        SingletonManager.Instance.Main.txtSmashBlocksBoosterCount.GetComponent<TMPro.TextMeshProUGUI>().text = count.ToString();
    }

    #endregion

}
