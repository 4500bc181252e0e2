// Stand-in for the Google Mobile Ads (AdMob) SDK: a banner or interstitial with an ad unit id loads at
// once (AdLoaded), one without fails to load (AdFailedToLoad); nothing is drawn, so showing or hiding a
// banner does nothing; a loaded interstitial shows once and is closed at once (AdClosed). A banner stays
// up, so its AdClosed is never raised. No network.
using System;

namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Bottom,
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest
    {
        AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public AdFailedToLoadEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }

    public class BannerView
    {
        readonly string m_adUnitId;

        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
#pragma warning disable CS0067 // a banner stays up: nothing here closes it
        public event EventHandler<EventArgs> AdClosed;
#pragma warning restore CS0067

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            m_adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            AdLoader.Raise(this, !string.IsNullOrEmpty(m_adUnitId), AdLoaded, AdFailedToLoad);
        }

        public void Show()
        {
        }

        public void Hide()
        {
        }
    }

    public class InterstitialAd
    {
        readonly string m_adUnitId;

        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
        public event EventHandler<EventArgs> AdClosed;

        public InterstitialAd(string adUnitId)
        {
            m_adUnitId = adUnitId;
        }

        public bool IsLoaded { get; private set; }

        public void LoadAd(AdRequest request)
        {
            IsLoaded = !string.IsNullOrEmpty(m_adUnitId);
            AdLoader.Raise(this, IsLoaded, AdLoaded, AdFailedToLoad);
        }

        /// <summary>Stand-in only: how many interstitials were shown.</summary>
        public static int shownCount;

        /// <summary>Shows a loaded ad, which the player closes at once; an interstitial shows once per load.</summary>
        public void Show()
        {
            if (!IsLoaded)
                return;
            IsLoaded = false;
            shownCount++;
            UnityEngine.Debug.Log("AdMob interstitial shown");
            if (AdClosed != null)
                AdClosed(this, EventArgs.Empty);
        }
    }

    static class AdLoader
    {
        /// <summary>Tells a loaded ad's AdLoaded listeners, or a failed one's AdFailedToLoad listeners.</summary>
        internal static void Raise(object ad, bool loaded, EventHandler<EventArgs> onLoaded, EventHandler<AdFailedToLoadEventArgs> onFailed)
        {
            if (loaded)
            {
                if (onLoaded != null)
                    onLoaded(ad, EventArgs.Empty);
            }
            else if (onFailed != null)
            {
                onFailed(ad, new AdFailedToLoadEventArgs("no ad unit id"));
            }
        }
    }
}
