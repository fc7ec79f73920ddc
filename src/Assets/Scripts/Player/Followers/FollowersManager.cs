/*
 * Spawns follower prefabs for available followers and records rescues. Rescuing the Princess, or
 * calling CheckFollowers while she is available, sets her next steal time and registers a push
 * notification. Each rescue writes the current local time to "NextIntroTime" in PlayerPrefs.
 * IsIntroTime reads that value, and CheckFollowers uses it while any of the five followers is
 * unavailable.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.PushNotificationsSystem;
using Assets.Scripts.Services;
using System;
using System.Collections.Generic;
using UnityEngine;
using PlayerPrefs = Assets.Scripts.Services.PlayerPrefs;

namespace Assets.Scripts.Player.Followers
{
    public class FollowersManager : MonoSingleton<FollowersManager>
    {
        /// <summary>
        /// Live follower instances. ResetFollowers keeps at most one per FollowerType.
        /// </summary>
        private readonly List<Follower> _followers = new List<Follower>(5);

        /// <summary>
        /// Seconds from now to the Princess's next steal time.
        /// </summary>
        public float PrincessStealTimeout;

        public bool IsIntroTime
        {
            get
            {
                // A missing key means the intro is allowed. The stored string goes through
                // DateTime.Parse, which throws if it cannot be parsed.
                if(PlayerPrefs.HasKey("NextIntroTime"))
                {
                    var nextIntroTime = DateTime.Parse(PlayerPrefs.GetString("NextIntroTime", string.Empty));
                    // The intro is blocked only while the stored time lies in the future. A time
                    // five minutes ahead gives false until those five minutes pass.
                    if(nextIntroTime > DateTime.Now)
                    {
                        return false;
                    }

                    return true;
                }

                return true;
            }
        }

        public bool CheckFollowers()
        {
            // While the Princess is available, each call moves her steal time to now plus
            // PrincessStealTimeout. It also registers the notification 60 seconds after that.
            if(GameData.Followers.GetIsFollowerAvailable(FollowerType.Princess))
            {
                // The steal time comes from UnbiasedTime, while the notification time comes from
                // local DateTime.Now.
                var princessNextStealTime = UnbiasedTime.Instance.Now().AddSeconds(PrincessStealTimeout);
                PushNotifications.Instance.RegisterNotification(PushNotificationId.PrincessStolenNotification, "Princess stolen", DateTime.Now.AddSeconds(this.PrincessStealTimeout + 60f), 0);
                GameData.Followers.PrincessNextStealTime = princessNextStealTime;
            }

            // If any case of heroes rescue is false
            if (!GameData.Followers.GetIsFollowerAvailable(FollowerType.Princess) ||
                !GameData.Followers.GetIsFollowerAvailable(FollowerType.Fay) ||
                !GameData.Followers.GetIsFollowerAvailable(FollowerType.Falcon) ||
                !GameData.Followers.GetIsFollowerAvailable(FollowerType.Wizard) ||
                !GameData.Followers.GetIsFollowerAvailable(FollowerType.Elf))
            {
                //If intro time not yet expired, don't show intro block
                return IsIntroTime;
            }
            else
            {
                //If all followers saved, don't show intro block
                return false;
            }
        }
       
        public void ResetFollowers()
        {
            // Walks every data entry in asset order and destroys any existing instance of that
            // type. If that follower is available, a fresh one is instantiated and placed with
            // ResetPosition. Unavailable followers are only removed.
            foreach (var followerData in FollowersData.Instance)
            {
                var follower = _followers.Find(f => f.FollowerType == followerData.Key);

                if (follower != null)
                {
                    Destroy(follower.gameObject);
                    _followers.Remove(follower);
                }

                if (GameData.Followers.GetIsFollowerAvailable(followerData.Key))
                {
                    follower = Instantiate(followerData.Value.Follower);
                    follower.ResetPosition();
                    _followers.Add(follower);
                }
            }
        }

        /// <summary>
        /// Use phase analogue of FollowerType
        /// </summary>
        /// <param name="phase"></param>
        public void Saving(int phase)
        {
            // Phase serves as the key here, and the first entry with a matching phase wins.
            var followerData = FollowersData.GetElement(e => e.Value.Phase == phase);

            if (followerData == null)
            {
                Debug.LogError("Unable to find follower data for phase: " + phase);
                return;
            }

            GameData.Followers.SetWasFollowerSaved(followerData.Key, true);

            if (followerData.Key == FollowerType.Princess)
            {
                var princessNextStealTime = UnbiasedTime.Instance.Now().AddSeconds(PrincessStealTimeout);

                PushNotifications.Instance.RegisterNotification(PushNotificationId.PrincessStolenNotification, "Princess stolen", DateTime.Now.AddSeconds(this.PrincessStealTimeout), 0);

                GameData.Followers.PrincessNextStealTime = princessNextStealTime;
            }

            // Each successful rescue stores the current local time as NextIntroTime.
            PlayerPrefs.SetString("NextIntroTime", DateTime.Now.ToString());
        }
    }
}
