/*
 * Copies the saved gem count into the top-menu TextMeshProUGUI label. It then hands the three
 * booster counts, by list index 0 to 2, to the TextMeshProHelper on the GuiEventListener's object,
 * so Scene.Build must already have set those references.
 */
using System.Collections.Generic;
using TMPro;

public class GUIManager : Singleton<GUIManager>
{
    /// <summary>
    /// Writes the gem count, and the booster counts through the scene's TextMeshProHelper.
    /// </summary>
    public void WriteBoostersGemsToGUI()
    {
        SingletonManager.Instance.CanvasManager.txtGems_TopMenu.GetComponent<TextMeshProUGUI>().text = GameData.SingleInstance.CurrentUserPref.Gems.ToString();

        TextMeshProHelper helper = SingletonManager.Instance.GuiEventListener.ScriptGameObjectGameCenter.GetComponent<TextMeshProHelper>();
        List<Booster> boosters = GameData.SingleInstance.CurrentGameBoosters.BoosterList;
        helper.SetBlowingBoosterCount(boosters[0].Count);
        helper.SetCleanColorBoosterCount(boosters[1].Count);
        helper.SetSmashBlocksBoosterCount(boosters[2].Count);
    }
}
