// Stand-in for Facebook's Audience Network SDK: a banner (AdView) or interstitial with a placement id
// loads at once and calls its did-load delegate (one without calls its fail delegate); a shown banner
// logs an impression; a shown interstitial logs an impression and is closed at once. No network.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public delegate void AdCallback();

    public delegate void AdErrorCallback(string error);

    public enum AdSize
    {
        BANNER_HEIGHT_50,
    }

    public class AdView : IDisposable
    {
        readonly string m_placementId;
        bool m_loaded;
        bool m_disposed;

        public AdCallback AdViewDidLoad;
        public AdCallback AdViewWillLogImpression;
        public AdCallback AdViewDidClick;
        public AdErrorCallback AdViewDidFailWithError;

        public AdView(string placementId, AdSize size)
        {
            m_placementId = placementId;
        }

        public void Register(GameObject owner)
        {
        }

        public void LoadAd()
        {
            if (m_disposed)
                return;
            m_loaded = !string.IsNullOrEmpty(m_placementId);
            AdLoader.Raise(m_loaded, AdViewDidLoad, AdViewDidFailWithError);
        }

        public bool Show(double y)
        {
            if (!m_loaded || m_disposed)
                return false;
            if (AdViewWillLogImpression != null)
                AdViewWillLogImpression();
            return true;
        }

        public void Dispose()
        {
            m_disposed = true;
            m_loaded = false;
        }
    }

    public class InterstitialAd
    {
        readonly string m_placementId;
        bool m_loaded;

        public AdCallback InterstitialAdDidLoad;
        public AdCallback InterstitialAdWillLogImpression;
        public AdCallback InterstitialAdDidClick;
        public AdCallback interstitialAdDidClose;
        public AdErrorCallback InterstitialAdDidFailWithError;

        public InterstitialAd(string placementId)
        {
            m_placementId = placementId;
        }

        public void Register(GameObject owner)
        {
        }

        public void LoadAd()
        {
            m_loaded = !string.IsNullOrEmpty(m_placementId);
            AdLoader.Raise(m_loaded, InterstitialAdDidLoad, InterstitialAdDidFailWithError);
        }

        /// <summary>Stand-in only: how many interstitials were shown.</summary>
        public static int shownCount;

        /// <summary>Shows a loaded ad, which the player closes at once; an interstitial shows once per load.</summary>
        public bool Show()
        {
            if (!m_loaded)
                return false;
            m_loaded = false;
            shownCount++;
            UnityEngine.Debug.Log("Audience Network interstitial shown");
            if (InterstitialAdWillLogImpression != null)
                InterstitialAdWillLogImpression();
            if (interstitialAdDidClose != null)
                interstitialAdDidClose();
            return true;
        }
    }

    static class AdLoader
    {
        /// <summary>Tells a loaded ad's did-load delegate, or a failed one's fail delegate.</summary>
        internal static void Raise(bool loaded, AdCallback didLoad, AdErrorCallback didFail)
        {
            if (loaded)
            {
                if (didLoad != null)
                    didLoad();
            }
            else if (didFail != null)
            {
                didFail("no placement id");
            }
        }
    }
}

namespace AudienceNetwork.Utility
{
    public static class AdUtility
    {
        /// <summary>The screen's height, which the game places the banner against.</summary>
        public static double height()
        {
            return Screen.height;
        }
    }
}
