/*
 * Builds a fixed UI scene of named GameObjects in code, fills each script's fields with labels,
 * panels and buttons, and then drives the scene from console input. Main fixes the culture, calls
 * Launch, prints the screen, and then, for each typed line, echoes it, passes it to Deliver and
 * prints the screen again. Deliver turns a line into a wait, a GameData field assignment, or a
 * call to a public method on a script that Script registered, and every branch ends with
 * Engine.RunSeconds or Engine.Frame. Screen lists the active labels with their text, then the
 * other active UI objects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: the engine's part and no more. It builds the game's scene in code, as its scene file
/// would hold it (no art), runs the engine stand-in's frames, and delivers typed UI events as a
/// Button's onClick would: "Component.Method", "Component.Method argument", or "wait SECONDS";
/// "GameData.Field value" sets what the level's play would.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Keyed by the script type's simple name, not by its GameObject's name, so the
    /// TextMeshProHelper built as "ScriptGameObjectGameCenter" is reached as
    /// "TextMeshProHelper.Method". Deliver can reach only scripts that are listed here.
    /// </summary>
    static readonly Dictionary<string, MonoBehaviour> scripts = new Dictionary<string, MonoBehaviour>();

    public static void Main()
    {
        // Setting the invariant culture for this thread and for later ones keeps number text free
        // of the machine's culture wherever no culture is passed. Screen's alpha figures and the
        // gem count that GUIManager writes both print with a dot, as 0.50.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Launch();
        Console.WriteLine(Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Deliver(line);
            Console.WriteLine(Screen());
        }
    }

    /// <summary>Builds the scene and runs its first frame, where its scripts start.</summary>
    public static void Launch()
    {
        // Build has to run first, because WriteBoostersGemsToGUI reaches the gem label and the
        // TextMeshProHelper through the SingletonManager fields that Build sets.
        Build();
        // The game's loading, which is not among the scripts, shows the saved gems.
        GUIManager.SingleInstance.WriteBoostersGemsToGUI();
        Engine.Frame();
    }

    static void Build()
    {
        scripts.Clear();
        new GameObject("Main Camera").AddComponent<Camera>();

        CanvasManager canvas = Script<CanvasManager>("CanvasManager");
        canvas.txtRemainingTime_TopMenu = Label<TextMeshProUGUI>("txtRemainingTime_TopMenu", "0:00");
        canvas.txtCurrentScore = Label<TextMeshProUGUI>("txtCurrentScore", "0");
        // This label has to hold a TextMeshProUGUI, because GUIManager looks up that component
        // type to write the gem count.
        canvas.txtGems_TopMenu = Label<TextMeshProUGUI>("txtGems_TopMenu", "0");
        canvas.CanvasGameStartLite = Ui("CanvasGameStartLite");
        canvas.txtGameStartFirst = Label<Text>("txtGameStartFirst", string.Empty, canvas.CanvasGameStartLite);
        canvas.txtGameStartSecond = Label<Text>("txtGameStartSecond", string.Empty, canvas.CanvasGameStartLite);
        canvas.txtGameStartThird = Label<Text>("txtGameStartThird", string.Empty, canvas.CanvasGameStartLite);
        canvas.txtGameOverAnnouncement = Label<Text>("txtGameOverAnnouncement", string.Empty);
        canvas.imgBaloonGameOverFull = Ui("imgBaloonGameOverFull");
        // Only this local variable holds the panel. It gets a position and a 600 by 300 size, and
        // it later becomes the parent of btnShareToHide.
        GameObject gameOverTop = Ui("pnlGameOverTop");
        gameOverTop.transform.position = new Vector3(360f, 900f, 0f);
        ((RectTransform)gameOverTop.transform).sizeDelta = new Vector2(600f, 300f);

        Main main = Script<Main>("Main");
        main.txtBlowingBoosterCount = Label<TextMeshProUGUI>("txtBlowingBoosterCount", "0");
        main.txtCleanColorsBoosterCount = Label<TextMeshProUGUI>("txtCleanColorsBoosterCount", "0");
        main.txtSmashBlocksBoosterCount = Label<TextMeshProUGUI>("txtSmashBlocksBoosterCount", "0");
        main.RisingPointTextMultiplier = Label<Text>("RisingPointTextMultiplier", string.Empty, null, false).transform;
        main.RisingPointTextMultiplier.position = new Vector3(0f, 2f, -3f);
        // Prefabs, kept off the screen; their clones are placed active.
        main.RisingPointGemEarned = new GameObject("RisingPointGemEarned").transform;
        main.RisingPointGemEarned.gameObject.AddComponent<TextMeshPro>();
        main.RisingPointGemEarned.gameObject.SetActive(false);
        main.Effect_FireworksGreen = new GameObject("Effect_FireworksGreen");
        main.Effect_FireworksGreen.SetActive(false);

        GuiEventListener listener = Script<GuiEventListener>("GuiEventListener");
        listener.TxtLevelUp = Label<Text>("TxtLevelUp", string.Empty, null, false).transform;
        listener.TxtLevelUpSubTextTitle = Label<Text>("TxtLevelUpSubTextTitle", string.Empty, listener.TxtLevelUp.gameObject, false).transform;
        listener.TxtLevelUpSubTextTitle.localPosition = new Vector3(0f, -60f, 0f);
        // The helper's GameObject is stored rather than the helper itself; GUIManager gets the
        // TextMeshProHelper back from it with GetComponent.
        listener.ScriptGameObjectGameCenter = Script<TextMeshProHelper>("ScriptGameObjectGameCenter").gameObject;

        // These fields point at the instances built above, so code that goes through
        // SingletonManager.Instance reaches the same objects that typed lines reach.
        SingletonManager managers = Script<SingletonManager>("SingletonManager");
        managers.CanvasManager = canvas;
        managers.Main = main;
        managers.GuiEventListener = listener;
        Script<LocalizationService>("LocalizationService");

        canvas.pnlBuyGemsModal = Ui("pnlBuyGemsModal");
        Purchaser purchaser = Script<Purchaser>("Purchaser");
        purchaser.btnBuyGemPack1 = Button("btnBuyGemPack1", canvas.pnlBuyGemsModal);
        purchaser.btnBuyGemPack2 = Button("btnBuyGemPack2", canvas.pnlBuyGemsModal);
        purchaser.btnBuyGemPack3 = Button("btnBuyGemPack3", canvas.pnlBuyGemsModal);
        purchaser.btnBuyGemPack4 = Button("btnBuyGemPack4", canvas.pnlBuyGemsModal);
        purchaser.btnBuyGemPack5 = Button("btnBuyGemPack5", canvas.pnlBuyGemsModal);
        purchaser.btnBuyGemPack6 = Button("btnBuyGemPack6", canvas.pnlBuyGemsModal);
        purchaser.btnRemoveAds = Button("btnRemoveAds", canvas.pnlBuyGemsModal);
        purchaser.txtGemCostPack1 = Label<Text>("txtGemCostPack1", "-", canvas.pnlBuyGemsModal);
        purchaser.txtGemCostPack2 = Label<Text>("txtGemCostPack2", "-", canvas.pnlBuyGemsModal);
        purchaser.txtGemCostPack3 = Label<Text>("txtGemCostPack3", "-", canvas.pnlBuyGemsModal);
        purchaser.txtGemCostPack4 = Label<Text>("txtGemCostPack4", "-", canvas.pnlBuyGemsModal);
        purchaser.txtGemCostPack5 = Label<Text>("txtGemCostPack5", "-", canvas.pnlBuyGemsModal);
        purchaser.txtGemCostPack6 = Label<Text>("txtGemCostPack6", "-", canvas.pnlBuyGemsModal);
        purchaser.txtGemCostPack_S = Label<Text>("txtGemCostPack_S", "-", canvas.pnlBuyGemsModal);
        purchaser.txtGemCostPack_M = Label<Text>("txtGemCostPack_M", "-", canvas.pnlBuyGemsModal);
        purchaser.txtCostRemoveAds = Label<Text>("txtCostRemoveAds", "-", canvas.pnlBuyGemsModal);
        canvas.pnlBuyGemsLoading = Ui("pnlBuyGemsLoading", null, false);
        canvas.txtBuyGemsLoading = Label<Text>("txtBuyGemsLoading", string.Empty, canvas.pnlBuyGemsLoading);
        canvas.pnlBuyGemsMessage = Ui("pnlBuyGemsMessage", null, false);
        canvas.txtBuyGemsMessage = Label<Text>("txtBuyGemsMessage", string.Empty, canvas.pnlBuyGemsMessage);
        Script<PurchaserWithoutShop>("PurchaserWithoutShop");

        VideoAd videoAd = Script<VideoAd>("VideoAd");
        videoAd.pnlVideoAdMessage = Ui("pnlVideoAdMessage", null, false);
        videoAd.txtVideoMessage = Label<Text>("txtVideoMessage", string.Empty, videoAd.pnlVideoAdMessage);

        Script<Sharing>("Sharing").btnShareToHide = Button("btnShareToHide", gameOverTop);
    }

    static T Script<T>(string name) where T : MonoBehaviour
    {
        T script = new GameObject(name).AddComponent<T>();
        scripts[typeof(T).Name] = script;
        return script;
    }

    /// <summary>
    /// Each UI object gets a RectTransform, which Screen uses to tell UI apart from plain objects.
    /// An inactive parent hides all of its children through activeInHierarchy.
    /// </summary>
    static GameObject Ui(string name, GameObject parent = null, bool active = true)
    {
        GameObject ui = new GameObject(name);
        ui.AddComponent<RectTransform>();
        ui.transform.SetParent(parent == null ? null : parent.transform);
        ui.SetActive(active);
        return ui;
    }

    static GameObject Button(string name, GameObject parent)
    {
        GameObject button = Ui(name, parent);
        button.AddComponent<Button>();
        return button;
    }

    static GameObject Label<T>(string name, string text, GameObject parent = null, bool active = true) where T : Graphic
    {
        GameObject label = Ui(name, parent, active);
        SetText(label.AddComponent<T>(), text);
        return label;
    }

    static void SetText(Graphic label, string text)
    {
        // Text is tried first, and any other Graphic is cast to TMP_Text. That cast throws
        // InvalidCastException for a Graphic that is neither, such as an Image.
        if (label is Text uiText)
        {
            uiText.text = text;
        }
        else
        {
            ((TMP_Text)label).text = text;
        }
    }

    /// <summary>Delivers one typed line, then runs a frame (or the seconds that "wait" asks for).</summary>
    public static void Deliver(string line)
    {
        // Splitting at the first space only keeps the rest of the line as one argument, spaces
        // included. "wait 1.5" gives "wait" and "1.5", while a blank line gives one empty word
        // that matches nothing and is reported.
        string[] words = line.Trim().Split(new[] { ' ' }, 2);
        string[] target = words[0].Split('.');
        double seconds = 0;
        MonoBehaviour script = null;
        MethodInfo method = null;
        // The wait branch needs a number that parses. "wait soon" fails TryParse and falls through
        // to the lookup, where "wait" has no dot and is reported.
        if (words[0] == "wait" && words.Length == 2 && double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
        {
            Engine.RunSeconds(seconds);
            return;
        }
        // A GameData line names one field and gives a value, as "GameData.CurrentScore 120".
        // GetField without flags finds public fields only, so any other name gives null, which
        // SetField reports.
        if (target.Length == 2 && target[0] == nameof(GameData) && words.Length == 2)
        {
            // The level's play, which is not among the scripts, sets GameData's fields.
            SetField(line, typeof(GameData).GetField(target[1]), words[1]);
            Engine.Frame();
            return;
        }
        if (target.Length == 2 && scripts.TryGetValue(target[0], out script))
        {
            // The match needs the name and a parameter count equal to the number of argument
            // words, 0 or 1. Methods with two or more parameters can't be reached, and among
            // overloads with the same count the first one found wins.
            method = script.GetType().GetMethods().FirstOrDefault(m => m.Name == target[1] && m.GetParameters().Length == words.Length - 1);
        }
        if (method == null)
        {
            Console.WriteLine("Cannot deliver \"" + line + "\": no such component, method or argument count.");
        }
        else
        {
            try
            {
                object[] arguments = words.Length == 1 ? null : new[] { Argument(words[1], method.GetParameters()[0].ParameterType) };
                method.Invoke(script, arguments);
            }
            catch (Exception e)
            {
                // Invoke wraps the method's own exception, so its InnerException is printed. A
                // conversion failure in Argument has no inner exception and prints as it is.
                Console.WriteLine("Error: " + (e.InnerException ?? e));
            }
        }
        Engine.Frame();
    }

    static object Argument(string text, Type type)
    {
        // Enum text is parsed by name, case-sensitively, or as a number, so "0" gives CLASSIC.
        // Other types go through Convert.ChangeType: "5" to int gives 5, while a type that can't
        // be converted, such as UserPref, throws InvalidCastException.
        return type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    static void SetField(string line, FieldInfo field, string text)
    {
        object value = null;
        try
        {
            // A missing field and a failed conversion, such as "99999999999" for an int, both
            // leave value null and end in the same message. Only conversion exceptions are caught
            // here.
            value = field == null ? null : Argument(text, field.FieldType);
        }
        catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
        {
        }
        if (value == null)
        {
            Console.WriteLine("Cannot deliver \"" + line + "\": no such field of GameData, or a value it does not take.");
        }
        else
        {
            field.SetValue(GameData.SingleInstance, value);
        }
    }

    /// <summary>A label's text, whether Text or TextMeshPro; null for an object that is no label.</summary>
    public static string TextOf(GameObject o)
    {
        Text uiText = o.GetComponent<Text>();
        TMP_Text tmpText = o.GetComponent<TMP_Text>();
        return uiText != null ? uiText.text : tmpText != null ? tmpText.text : null;
    }

    /// <summary>What the screen shows: each active label with its text, then the other active UI.</summary>
    public static string Screen()
    {
        List<string> lines = new List<string>();
        List<string> shown = new List<string>();
        foreach (GameObject o in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            string text = TextOf(o);
            Graphic graphic = o.GetComponent<Graphic>();
            Button button = o.GetComponent<Button>();
            if (text != null)
            {
                // Both label types are Graphics, so graphic is set here. Newlines are escaped to
                // keep each label on one line, and an alpha below 1 is added with two decimals, as
                // " (alpha 0.50)".
                lines.Add("  " + o.name + ": " + text.Replace("\n", "\\n") + (graphic.color.a < 1f ? " (alpha " + graphic.color.a.ToString("F2") + ")" : string.Empty));
            }
            else if (o.GetComponent<RectTransform>() != null)
            {
                // Other UI objects are listed by name. Objects without a RectTransform, such as
                // the camera and the objects that hold the scripts, are skipped.
                shown.Add(o.name + (button != null && !button.interactable ? " (disabled)" : string.Empty));
            }
        }
        lines.Add("  shown: " + string.Join(", ", shown));
        return string.Join(Environment.NewLine, lines);
    }
}
