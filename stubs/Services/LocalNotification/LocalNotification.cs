// Stand-in for the local-notification plugin: SendNotification records what is scheduled (id and
// title) in LocalNotification.Scheduled, replacing an earlier one with the same id, and
// CancelNotification removes it. Nothing is ever shown.
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    public class Notification
    {
        public int Id;
        public string Title;
    }

    /// <summary>The notifications scheduled and not cancelled, in the order they were scheduled.</summary>
    public static readonly List<Notification> Scheduled = new List<Notification>();

    /// <summary>
    /// Keeps only the id and title; the plugin also uses the other arguments.
    /// </summary>
    public static void SendNotification(int id, long delaySeconds, string title, string message, Color32 bgColor,
        bool sound, bool vibrate, bool lights, string bigIcon)
    {
        CancelNotification(id);
        Notification notification = new Notification();
        notification.Id = id;
        notification.Title = title;
        Scheduled.Add(notification);
    }

    public static void CancelNotification(int id)
    {
        Scheduled.RemoveAll(n => n.Id == id);
    }
}
