using UnityEngine;

public class CanvasManager : MonoBehaviour
{
    public GameObject imgBaloonGameOverFull;
    public GameObject pnlBuyGemsModal, pnlBuyGemsLoading, txtBuyGemsLoading, pnlBuyGemsMessage, txtBuyGemsMessage;
    public GameObject txtRemainingTime_TopMenu, txtCurrentScore, txtGems_TopMenu;
    public GameObject CanvasGameStartLite, txtGameStartFirst, txtGameStartSecond, txtGameStartThird;
    public GameObject txtGameOverAnnouncement;

    public void HideBuyGemsModal()
    {
        pnlBuyGemsModal.SetActive(false);
    }

    /// <summary>
    /// The level's play is not among these scripts, so this only records that it has started.
    /// </summary>
    public void OnLevelStartClicked_StartGamePlay()
    {
        GameData.SingleInstance.IsGamePlaying = true;
        Debug.Log("OnLevelStartClicked_StartGamePlay: play started");
    }
}
