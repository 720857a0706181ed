// Stand-in for the AMR ad SDK (rewarded videos), not an ad service: only the members that the
// game calls. A video is ready once loaded; showing it plays it for a simulated second, then
// reports completion and dismissal, as a video that was watched to the end.
using System;
using UnityEngine;

namespace AMR
{
    public static class AMRSDK
    {
        // In case of the first run of the game, no video is loaded.
        static bool ready;
        static Action<string> onReady, onFail, onDismiss, onComplete;

        public static bool isRewardedVideoReady() => ready;

        public static void loadRewardedVideo()
        {
            ready = true;
            onReady?.Invoke("StandInNetwork");
        }

        public static void showRewardedVideo()
        {
            if (!ready)
            {
                onFail?.Invoke("No rewarded video is ready.");
                return;
            }
            ready = false;
            Engine.Answer(1, () =>
            {
                onComplete?.Invoke("completed");
                onDismiss?.Invoke("dismissed");
            });
        }

        public static void setOnRewardedVideoReady(Action<string> callback) => onReady = callback;

        public static void setOnRewardedVideoFail(Action<string> callback) => onFail = callback;

        public static void setOnRewardedVideoDismiss(Action<string> callback) => onDismiss = callback;

        public static void setOnRewardedVideoComplete(Action<string> callback) => onComplete = callback;
    }
}
