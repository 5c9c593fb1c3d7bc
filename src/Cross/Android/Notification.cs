/*
 * Wrappers that forward each call to a static method of the Java plug-in class, creating a new
 * AndroidJavaClass on every call. Parameter groups the same values, but none of the methods here
 * takes it, and its constructor leaves time at 0.
 */
using UnityEngine;

namespace Cross.Android
{
    /// <summary>
    /// Local reminders, scheduled and cancelled through the platform plug-in.
    /// </summary>
    public static class Notification
    {
        private const string PluginClass = "cross.android.NotificationPlugin";

        public class Parameter
        {
            public Parameter(int id, string ticker, string title, string text, long when)
            {
                this.id = id;
                this.ticker = ticker;
                this.title = title;
                this.text = text;
                this.when = when;
            }

            public int id;
            public string ticker;
            public string title;
            public string text;
            // Delay in ms before the reminder shows.
            public long when;
            // Repeat interval in ms; 0 shows it once.
            public long time;
        }

        public static void SetNotificationSchedule(int id, string ticker, string title, string text, long when)
        {
            // Passes an interval of 0, so the reminder is shown once.
            SetNotificationSchedule(id, ticker, title, text, when, 0);
        }

        public static void SetNotificationSchedule(int id, string ticker, string title, string text, long when, long time)
        {
            // The arguments go to Java in this order, and when and time travel as long values.
            new AndroidJavaClass(PluginClass).CallStatic("setNotificationSchedule", id, ticker, title, text, when, time);
        }

        public static void CancelNotificationAll()
        {
            new AndroidJavaClass(PluginClass).CallStatic("cancelNotificationAll");
        }

        public static void CancelNotificationSchedule(int id)
        {
            // The id must be the one given to SetNotificationSchedule for that reminder.
            new AndroidJavaClass(PluginClass).CallStatic("cancelNotificationSchedule", id);
        }
    }
}
