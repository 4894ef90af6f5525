// Stand-in for the Unity Ads service (UnityEngine.Advertisements): the ad service's plain stand-in, not its code.
// It initialises, is always ready, and every Show reports the ad as finished to the caller's callback.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isSupported { get { return true; } }
        public static bool isInitialized { get; private set; }

        public static void Initialize(string appId, bool testMode) { isInitialized = true; }

        public static bool IsReady(string placementId) { return isInitialized; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(ShowResult.Finished);
        }

        internal static void Reset() { isInitialized = false; }
    }
}
