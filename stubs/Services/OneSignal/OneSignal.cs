// Stand-in for the OneSignal push SDK: Init records the app id, the project number and the handler, and
// the two switches are recorded. No push ever arrives here, so the handler is never called. No network.
using System.Collections.Generic;

public static class OneSignal
{
    public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

    public static string AppId { get; private set; }
    public static string GoogleProjectNumber { get; private set; }
    public static NotificationReceived Handler { get; private set; }
    public static bool InAppAlertNotificationEnabled { get; private set; }
    public static bool SoundEnabled { get; private set; }

    public static void Init(string appId, string googleProjectNumber, NotificationReceived notificationDelegate)
    {
        AppId = appId;
        GoogleProjectNumber = googleProjectNumber;
        Handler = notificationDelegate;
        UnityEngine.Debug.Log("OneSignal initialized for app " + appId);
    }

    public static void EnableInAppAlertNotification(bool enable)
    {
        InAppAlertNotificationEnabled = enable;
    }

    public static void EnableSound(bool enable)
    {
        SoundEnabled = enable;
    }
}
