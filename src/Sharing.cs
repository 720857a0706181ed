using UnityEngine;
using System.Collections;

public class Sharing : MonoBehaviour
{

    private bool _captureScreenShot =false;

    //for have _post background
    public GameObject btnShareToHide;


    public void Share_Clicked()
    {
        Debug.Log("!!Share Clicked");
        _captureScreenShot = true;

        //send Analytics too
        UnityEngine.Analytics.Analytics.CustomEvent("Scoreshared", new
            System.Collections.Generic.Dictionary<string, object>
             {
                { "shared", true}
             });

        
        SA.Analytics.Google.Manager.Client.SendEventHit("Social", "Scoreshared", string.Empty, GameData.SingleInstance.CurrentScore, false);

        StartCoroutine(PostScreenshot());



    }
    


    

    IEnumerator PostScreenshot()
    {
        btnShareToHide.SetActive(false);
        SingletonManager.Instance.CanvasManager.imgBaloonGameOverFull.SetActive(false);
        yield return new WaitForEndOfFrame();


        GameObject pnl = GameObject.Find("pnlGameOverTop");


        //get corners 
        Vector3[] corners = new Vector3[4];
        pnl.GetComponent<RectTransform>().GetWorldCorners(corners);
        Vector3 corner0 = Camera.main.WorldToScreenPoint(corners[0]);
        Vector3 corner1 = Camera.main.WorldToScreenPoint(corners[1]);
        Vector3 corner2 = Camera.main.WorldToScreenPoint(corners[2]);

        //create tex
        float height = corner1.y - corner0.y;
        float width = corner2.x - corner0.x;
        Texture2D tex = new Texture2D((int)width, (int)height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(corner0.x, corner0.y, width, height), 0, 0);
        tex.Apply();

        string appStoreLocation = GameData.SingleInstance.GameRateUrlIOS;

#if UNITY_ANDROID
        appStoreLocation = GameData.SingleInstance.GameRateUrlAndroid;
#endif


        UM_ShareUtility.ShareMedia("Slidey HighScore", "Check out my highscore! #slidey " + appStoreLocation, tex);


        Object.Destroy(tex);

        StartCoroutine(ShowShareAgain(5f));


    }





    //for not flasch in share
    public IEnumerator ShowShareAgain(float delay)
    {
        yield return new WaitForSeconds(delay);

        //show share button again
        btnShareToHide.SetActive(true);

    }



    //just open Share UI
    public void ShareTheGame()
    {
        string appStoreLocation = GameData.SingleInstance.GameRateUrlIOS;
#if UNITY_ANDROID
        appStoreLocation = GameData.SingleInstance.GameRateUrlAndroid;
#endif
        UM_ShareUtility.ShareMedia("Slidey Game", "Check out this awesome game #slidey : " + appStoreLocation);
    }

}
