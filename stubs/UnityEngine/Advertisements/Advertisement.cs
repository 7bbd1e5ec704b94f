// Stand-in for Unity Ads: an ad service that is not available here, so every Show fails at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public bool pause { get; set; }
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isSupported { get { return false; } }
        public static bool isInitialized { get; private set; }
        public static bool allowPrecache { get; set; }
        public static bool isShowing { get { return false; } }
        public static void Initialize(string appId) { Initialize(appId, false); }
        public static void Initialize(string appId, bool testMode) { isInitialized = true; }
        public static bool IsReady() { return false; }
        public static bool IsReady(string zoneId) { return false; }
        public static void Show() { Show(null, null); }
        public static void Show(string zoneId) { Show(zoneId, null); }
        public static void Show(string zoneId, ShowOptions options)
        {
            if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Failed);
        }
    }
}
