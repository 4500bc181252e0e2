// Stand-in for the Chartboost SDK: caching marks a location's ad ready, and showing an interstitial or
// "more apps" page raises its display event and then its close event at once, as if the player closed it.
// Since an ad is never left open, the back key is never taken by Chartboost. No network.
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        readonly string m_name;

        CBLocation(string name)
        {
            m_name = name;
        }

        public override string ToString()
        {
            return m_name;
        }
    }

    public static class Chartboost
    {
        static readonly HashSet<string> s_cached = new HashSet<string>();

        public static event Action<CBLocation> didDisplayInterstitial;
        public static event Action<CBLocation> didCloseInterstitial;
        public static event Action<CBLocation> didDisplayMoreApps;
        public static event Action<CBLocation> didCloseMoreApps;

        public static void cacheInterstitial(CBLocation location)
        {
            s_cached.Add("interstitial/" + location);
        }

        public static void cacheMoreApps(CBLocation location)
        {
            s_cached.Add("moreapps/" + location);
        }

        public static void cacheRewardedVideo(CBLocation location)
        {
            s_cached.Add("rewarded/" + location);
        }

        public static void showInterstitial(CBLocation location)
        {
            Show("interstitial/", location, didDisplayInterstitial, didCloseInterstitial);
        }

        public static void showMoreApps(CBLocation location)
        {
            Show("moreapps/", location, didDisplayMoreApps, didCloseMoreApps);
        }

        /// <summary>The rewarded video plays to its end; the game listens to no rewarded-video event.</summary>
        public static void showRewardedVideo(CBLocation location)
        {
            Show("rewarded/", location, null, null);
        }

        /// <summary>Shows the ad, raises its display event, then its close event, as if the player closed it.</summary>
        static void Show(string kind, CBLocation location, Action<CBLocation> display, Action<CBLocation> close)
        {
            string key = kind + location;
            UnityEngine.Debug.Log("Chartboost shows " + key + (s_cached.Contains(key) ? "" : " (not cached before)"));
            // After an ad is shown the next one is cached again.
            s_cached.Add(key);
            if (display != null)
                display(location);
            if (close != null)
                close(location);
        }
    }

    public static class CBExternal
    {
        /// <summary>True when an open Chartboost ad took the back key; no ad stays open here.</summary>
        public static bool onBackPressed()
        {
            return false;
        }
    }
}
