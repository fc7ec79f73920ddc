// Stand-in for the device's local notifications behind PushNotifications: they are allowed, and
// each scheduled one is written to the log instead of being shown.
using System;
using UnityEngine;

namespace LocalNotifications
{
    public static class NotificationScheduler
    {
        public static bool AreEnabled
        {
            get { return true; }
        }

        public static void Schedule(int id, string text, DateTime time, int repeatIntervalSeconds)
        {
            Debug.LogFormat("[Notifications] #{0} \"{1}\" at {2:yyyy-MM-dd HH:mm:ss}{3}", id, text, time,
                repeatIntervalSeconds > 0 ? ", every " + repeatIntervalSeconds + " s" : string.Empty);
        }
    }
}
