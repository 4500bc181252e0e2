// Stand-in for Unity Ads (UnityEngine.Advertisements): once initialized, every zone has a video ready,
// and showing one plays it to the end at once, answering ShowResult.Finished to the result callback.
// Before Initialize nothing is ready and a show answers ShowResult.Failed. No network.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Finished,
    }

    public class ShowOptions
    {
        public bool pause { get; set; }
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static string s_appId;

        public static bool isSupported
        {
            get { return true; }
        }

        public static bool isInitialized
        {
            get { return s_appId != null; }
        }

        public static bool allowPrecache { get; set; }

        public static void Initialize(string appId)
        {
            s_appId = appId ?? string.Empty;
        }

        /// <summary>zone: null for the default zone.</summary>
        public static bool isReady(string zone = null)
        {
            return isInitialized;
        }

        public static void Show(string zone = null, ShowOptions options = null)
        {
            ShowResult result = isReady(zone) ? ShowResult.Finished : ShowResult.Failed;
            Debug.Log("Unity Ads video in zone " + (zone ?? "(default)") + ": " + result);
            if (options != null && options.resultCallback != null)
                options.resultCallback(result);
        }
    }
}
