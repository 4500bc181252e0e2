// Stand-in for the AdColony SDK: a video is always available for a named zone, and showing it plays it
// to the end at once, calling every registered VideoFinishedDelegate with true. No network.

namespace AdColony
{
    public delegate void VideoFinishedDelegate(bool success);
}

public class ADCAdManager
{
    static ADCAdManager s_instance;
    static AdColony.VideoFinishedDelegate s_onVideoFinished;

    /// <summary>The zone the game plays its videos from.</summary>
    public string zoneName = "default";

    public static ADCAdManager Instance
    {
        get
        {
            if (s_instance == null)
                s_instance = new ADCAdManager();
            return s_instance;
        }
    }

    /// <summary>
    /// Any non-empty key counts as available here; in the SDK, availability depends on an ad having
    /// loaded.
    /// </summary>
    public static bool IsVideoAvailableByZoneKey(string zoneKey)
    {
        return !string.IsNullOrEmpty(zoneKey);
    }

    public static void AddOnVideoFinishedMethod(AdColony.VideoFinishedDelegate method)
    {
        s_onVideoFinished += method;
    }

    public static void RemoveOnVideoFinishedMethod(AdColony.VideoFinishedDelegate method)
    {
        s_onVideoFinished -= method;
    }

    /// <summary>Plays the zone's video; the finished methods hear whether it played to the end.</summary>
    public static void ShowVideoAdByZoneKey(string zoneKey, bool showPopup)
    {
        bool played = IsVideoAvailableByZoneKey(zoneKey);
        UnityEngine.Debug.Log("AdColony video in zone " + zoneKey + (played ? " played" : " is not available"));

        // A copy: the finished methods may remove themselves while they run.
        AdColony.VideoFinishedDelegate finished = s_onVideoFinished;
        if (finished != null)
            finished(played);
    }
}
