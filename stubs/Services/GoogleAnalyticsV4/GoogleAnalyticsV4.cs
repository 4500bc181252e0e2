// Stand-in for Google Analytics (GoogleAnalyticsV4): one shared instance whose LogEvent writes each
// event to the log. Nothing is sent.
using UnityEngine;

public class GoogleAnalyticsV4
{
    static GoogleAnalyticsV4 s_instance;

    public static GoogleAnalyticsV4 getInstance()
    {
        if (s_instance == null)
            s_instance = new GoogleAnalyticsV4();
        return s_instance;
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("Analytics event: " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
    }
}
