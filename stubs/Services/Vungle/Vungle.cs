// Stand-in for the Vungle SDK: once initialized an ad is always available, and playing it plays it to
// the end at once, raising onAdViewedEvent with the time watched equal to the ad's length. No network.
using System;

public static class Vungle
{
    /// <summary>The length, in seconds, of every ad this stand-in plays.</summary>
    const double AdLengthSeconds = 30.0;

    static bool s_initialized;

    /// <summary>watched seconds, ad length in seconds.</summary>
    public static event Action<double, double> onAdViewedEvent;

    /// <summary>Starts a session: listeners of an earlier one (an earlier start of the game) are dropped.</summary>
    public static void init(string androidAppId, string iosAppId)
    {
        s_initialized = true;
        onAdViewedEvent = null;
    }

    public static bool isAdvertAvailable()
    {
        return s_initialized;
    }

    public static void playAd(bool incentivized, string user, int orientation)
    {
        if (!isAdvertAvailable())
            return;
        UnityEngine.Debug.Log("Vungle ad played" + (incentivized ? " (incentivized)" : ""));
        if (onAdViewedEvent != null)
            onAdViewedEvent(AdLengthSeconds, AdLengthSeconds);
    }
}
