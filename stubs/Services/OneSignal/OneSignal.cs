// Stand-in for the OneSignal push SDK: Init logs the app id; the two switches change nothing. No push
// ever arrives here, so the handler is never kept or called. No network.
using System.Collections.Generic;

public static class OneSignal
{
    public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

    public static void Init(string appId, string googleProjectNumber, NotificationReceived notificationDelegate)
    {
        UnityEngine.Debug.Log("OneSignal initialized for app " + appId);
    }

    public static void EnableInAppAlertNotification(bool enable)
    {
    }

    public static void EnableSound(bool enable)
    {
    }
}
