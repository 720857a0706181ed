using UnityEngine;
using AMR;

public class VideoAd : MonoBehaviour {

    public GameObject pnlVideoAdMessage;
    public GameObject txtVideoMessage;

    public void btn_WatchVideoAdClicked()
    {
        Debug.Log("btn_ShowVideoAds_Clicked !!");
        if (AMRSDK.isRewardedVideoReady())
        {
            Debug.Log("AMR Rewarded Available!!");
            // Callbacks are registered again before each show.
            AMRSDK.setOnRewardedVideoReady(OnVideoReady);
            AMRSDK.setOnRewardedVideoFail(OnVideoFail);
            AMRSDK.setOnRewardedVideoDismiss(OnVideoDismiss);
            AMRSDK.setOnRewardedVideoComplete(OnVideoComplete);
            AMRSDK.showRewardedVideo();
            // Cleared here. Only OnVideoComplete sets it true, and the dismiss handler reads it.
            // The reward depends on completion being reported before dismissal.
            rewardedVideoComplete = false;
        }
        else
        {
            // Requests a video so a later click can find one ready. The player is told none is
            // available for now.
            AMRSDK.loadRewardedVideo(); // in case of the first time run game, the ad will be NOT LOADED, so MUST load it for preparation to load
            Debug.Log("AMR Rewarded Not available");
            ShowMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Financial_NoAdsAvailable"));
        }



    }

    public void OnVideoReady(string networkName)
    {
        Debug.Log("OnVideoReady network:" + networkName);
    }
    public void OnVideoFail(string error)
    {
        Debug.Log("OnVideoFail: " + error);
        ShowMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Financial_NoAdsAvailable"));
    }
    public void OnVideoDismiss(string message)
    {
        Debug.Log("OnVideoDismiss: "+ message);
        // Null or false means the video was not finished, so no gems are granted.
        if (!rewardedVideoComplete.HasValue || !rewardedVideoComplete.Value)
        {
            ShowMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Financial_AdSkipped"));
            rewardedVideoComplete = null;
        }
        else if (rewardedVideoComplete.Value)
        {
            //give the reward
            FinancialHelper.SingleInstance.AddPlayerGems_NoPurchase(10);
            ShowMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("txt_Financial_AdSuccess"));
            GUIManager.SingleInstance.WriteBoostersGemsToGUI();
            // Log the Event
            GameLog.SingleInstance.VideoWatched();

            // After show the video. you need to load a new video to be ready for the next time show the video
            if (!AMRSDK.isRewardedVideoReady())
            {
                AMRSDK.loadRewardedVideo();
            }

            // Cleared so a later dismissal without completion cannot grant the reward again.
            rewardedVideoComplete = null;
        }
    }
    public void OnVideoComplete(string message)
    {
        Debug.Log("OnVideoComplete: " + message);
        rewardedVideoComplete = true;
    }

    //method to show the Message so we dont put the message where we cant see it if the user have scrolled down
    public void ShowMessage(string messageText)
    {
        pnlVideoAdMessage.SetActive(true);
        txtVideoMessage.GetComponent<UnityEngine.UI.Text>().text = messageText;  
    }
    //method to hide the Message
    public void HideMessage()
    {
        pnlVideoAdMessage.SetActive(false);
    }



    /// <summary>
    /// Null after a dismissal is handled, false while a video is showing, and true once completion
    /// is reported.
    /// </summary>
    private bool? rewardedVideoComplete;
}
