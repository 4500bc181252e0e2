// Stand-in for Google Analytics (GoogleAnalyticsV4): one shared instance whose LogEvent records each
// event in Events and writes it to the log. Nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4
{
    public class Event
    {
        public string Category;
        public string Action;
        public string Label;
        public long Value;
    }

    static GoogleAnalyticsV4 s_instance;

    readonly List<Event> m_events = new List<Event>();

    public static GoogleAnalyticsV4 getInstance()
    {
        if (s_instance == null)
            s_instance = new GoogleAnalyticsV4();
        return s_instance;
    }

    /// <summary>The events logged so far, oldest first.</summary>
    public IReadOnlyList<Event> Events
    {
        get { return m_events; }
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Event logged = new Event();
        logged.Category = eventCategory;
        logged.Action = eventAction;
        logged.Label = eventLabel;
        logged.Value = value;
        m_events.Add(logged);
        Debug.Log("Analytics event: " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
    }
}
