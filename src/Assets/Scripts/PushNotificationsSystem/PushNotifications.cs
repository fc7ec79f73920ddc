using System;
using Assets.Scripts.Extentions;
using LocalNotifications;
using UnityEngine;

namespace Assets.Scripts.PushNotificationsSystem
{
    /// <summary>
    /// Schedules the device's local notifications; one of an id replaces the one set before it.
    /// </summary>
    public class PushNotifications : MonoSingleton<PushNotifications>
    {
        /// <summary>
        /// Seconds until the next king's chest, by the number of chests received so far; the last
        /// one holds for every later chest.
        /// </summary>
        [SerializeField]
        private float[] _kingsChestSpawnIntervals = { 300f, 1800f, 3600f, 7200f, 14400f, 28800f };

        public bool AreNotificationsEnabled
        {
            get { return NotificationScheduler.AreEnabled; }
        }

        public void RegisterNotification(PushNotificationId id, string text, DateTime time, int repeatIntervalSeconds)
        {
            NotificationScheduler.Schedule((int)id, text, time, repeatIntervalSeconds);
        }

        public float GetKingsChestSpawnInterval(int kingChestsAmount)
        {
            return _kingsChestSpawnIntervals[Mathf.Clamp(kingChestsAmount - 1, 0, _kingsChestSpawnIntervals.Length - 1)];
        }

        /// <summary>
        /// Tells the player when the next king's chest, due in the given seconds, is ready.
        /// </summary>
        public void ScheduleNotifications(float kingsChestInterval)
        {
            RegisterNotification(PushNotificationId.KingsChestNotification, "The king's chest is ready", DateTime.Now.AddSeconds(kingsChestInterval), 0);
        }

        /// <summary>
        /// Schedules the king's chest notification for the saved chest time, if it is still ahead.
        /// </summary>
        public void ScheduleNotifications()
        {
            var interval = (GameData.NextGiftTime.Value - UnbiasedTime.Instance.Now()).TotalSeconds;
            if (interval > 0)
            {
                ScheduleNotifications((float)interval);
            }
        }
    }
}
