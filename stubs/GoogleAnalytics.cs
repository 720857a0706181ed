// Stand-in for the Google Analytics client (SA.Analytics.Google): prints each hit.
using UnityEngine;

namespace SA.Analytics.Google
{
    public static class Manager
    {
        public static Client Client { get; } = new Client();
    }

    public class Client
    {
        /// <summary>
        /// Only logs the hit, where the real client sends it to Google Analytics.
        /// </summary>
        public void SendEventHit(string category, string action, string label, int value, bool nonInteraction) =>
            Debug.Log("Analytics hit " + category + "/" + action + " label \"" + label + "\" value " + value + (nonInteraction ? " (non-interaction)" : string.Empty));
    }
}
