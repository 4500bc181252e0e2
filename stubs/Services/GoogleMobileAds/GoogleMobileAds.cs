// Stand-in for the Google Mobile Ads (AdMob) SDK: a banner or interstitial with an ad unit id loads at
// once (AdLoaded), one without fails to load (AdFailedToLoad); a loaded banner shows and hides; a loaded
// interstitial shows once and is closed at once (AdClosed). A banner stays up, so its AdClosed is
// never raised. No network.
using System;

namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top,
        Bottom,
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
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
            Size = adSize;
            Position = position;
        }

        public AdSize Size { get; private set; }
        public AdPosition Position { get; private set; }
        public bool IsLoaded { get; private set; }
        public bool IsVisible { get; private set; }

        public void LoadAd(AdRequest request)
        {
            IsLoaded = !string.IsNullOrEmpty(m_adUnitId);
            if (IsLoaded)
            {
                if (AdLoaded != null)
                    AdLoaded(this, EventArgs.Empty);
            }
            else if (AdFailedToLoad != null)
            {
                AdFailedToLoad(this, new AdFailedToLoadEventArgs("no ad unit id"));
            }
        }

        public void Show()
        {
            IsVisible = IsLoaded;
        }

        public void Hide()
        {
            IsVisible = false;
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
            if (IsLoaded)
            {
                if (AdLoaded != null)
                    AdLoaded(this, EventArgs.Empty);
            }
            else if (AdFailedToLoad != null)
            {
                AdFailedToLoad(this, new AdFailedToLoadEventArgs("no ad unit id"));
            }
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
}
