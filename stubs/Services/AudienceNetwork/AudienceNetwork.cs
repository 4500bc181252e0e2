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
        BANNER_HEIGHT_90,
        RECTANGLE_HEIGHT_250,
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
            Size = size;
        }

        public AdSize Size { get; private set; }

        /// <summary>The y position the banner was last shown at, or null when it is not shown.</summary>
        public double? ShownAt { get; private set; }

        /// <summary>The game object the ad was registered with.</summary>
        public GameObject Owner { get; private set; }

        public void Register(GameObject owner)
        {
            Owner = owner;
        }

        public void LoadAd()
        {
            if (m_disposed)
                return;
            if (string.IsNullOrEmpty(m_placementId))
            {
                m_loaded = false;
                if (AdViewDidFailWithError != null)
                    AdViewDidFailWithError("no placement id");
                return;
            }

            m_loaded = true;
            if (AdViewDidLoad != null)
                AdViewDidLoad();
        }

        public bool Show(double y)
        {
            if (!m_loaded || m_disposed)
                return false;
            ShownAt = y;
            if (AdViewWillLogImpression != null)
                AdViewWillLogImpression();
            return true;
        }

        public void Dispose()
        {
            m_disposed = true;
            m_loaded = false;
            Owner = null;
            ShownAt = null;
        }
    }

    public class InterstitialAd : IDisposable
    {
        readonly string m_placementId;
        bool m_loaded;
        bool m_disposed;

        public AdCallback InterstitialAdDidLoad;
        public AdCallback InterstitialAdWillLogImpression;
        public AdCallback InterstitialAdDidClick;
        public AdCallback interstitialAdDidClose;
        public AdErrorCallback InterstitialAdDidFailWithError;

        public InterstitialAd(string placementId)
        {
            m_placementId = placementId;
        }

        /// <summary>The game object the ad was registered with.</summary>
        public GameObject Owner { get; private set; }

        public void Register(GameObject owner)
        {
            Owner = owner;
        }

        public void LoadAd()
        {
            if (m_disposed)
                return;
            if (string.IsNullOrEmpty(m_placementId))
            {
                m_loaded = false;
                if (InterstitialAdDidFailWithError != null)
                    InterstitialAdDidFailWithError("no placement id");
                return;
            }

            m_loaded = true;
            if (InterstitialAdDidLoad != null)
                InterstitialAdDidLoad();
        }

        /// <summary>Stand-in only: how many interstitials were shown.</summary>
        public static int shownCount;

        /// <summary>Shows a loaded ad, which the player closes at once; an interstitial shows once per load.</summary>
        public bool Show()
        {
            if (!m_loaded || m_disposed)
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

        public void Dispose()
        {
            m_disposed = true;
            m_loaded = false;
            Owner = null;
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
