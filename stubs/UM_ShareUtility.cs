// Stand-in for the device's share sheet (UM_ShareUtility): prints what would be shared.
using UnityEngine;

public static class UM_ShareUtility
{
    public static void ShareMedia(string caption, string message) =>
        Debug.Log("Share: caption \"" + caption + "\", message \"" + message + "\"");

    public static void ShareMedia(string caption, string message, Texture2D texture) =>
        Debug.Log("Share: caption \"" + caption + "\", message \"" + message + "\", image " + texture.width + "x" + texture.height);
}
