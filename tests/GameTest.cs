using System;
using System.IO;
using System.Reflection;
using AMR;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test is a fresh launch of the game through the scene host, with its own saved state and
/// the printed lines captured.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter Log = new StringWriter();

    protected GameTest()
    {
        Console.SetOut(Log);
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Launch();
    }

    public void Dispose() => Console.SetOut(console);

    /// <summary>A new start: the statics as a new process has them, the saved state kept.</summary>
    protected void Launch(bool storeAnswers = true)
    {
        Engine.Reset();
        Application.platform = RuntimePlatform.LinuxPlayer;
        StandInStore.TakesPayment = false;
        foreach (Type type in new[] { typeof(Singleton<GameData>), typeof(Singleton<IOManager>), typeof(Singleton<FinancialHelper>), typeof(Singleton<GUIManager>), typeof(Singleton<GameLog>), typeof(Purchaser), typeof(PurchaserWithoutShop), typeof(AMRSDK) })
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            {
                field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
        }
        Scene.Launch();
        if (storeAnswers)
        {
            WaitForAnswers();
        }
    }

    /// <summary>Long enough for the store's and the video's answers.</summary>
    protected static void WaitForAnswers() => Engine.RunSeconds(1.5);

    protected static void Click(string line)
    {
        Scene.Deliver(line);
        WaitForAnswers();
    }

    protected static CanvasManager Canvas => SingletonManager.Instance.CanvasManager;

    protected static T Script<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();

    protected static string Localized(string key) => LocalizationService.Instance.GetTextByKey(key);

    /// <summary>The shop's message, or null while its panel is hidden.</summary>
    protected static string ShopMessage => Canvas.pnlBuyGemsMessage.activeSelf ? Scene.TextOf(Canvas.txtBuyGemsMessage) : null;

    protected static bool BuyButtonsEnabled => Script<Purchaser>().btnBuyGemPack1.GetComponent<Button>().interactable;

    protected static int SavedGems => IOManager.SingleInstance.LoadUserPref().Gems;
}
