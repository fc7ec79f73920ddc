/*
 * Keeps follower progress in the prefs: the selected follower type as an Observable built from a
 * reader and a writer, a saved flag for each follower type, and the princess's next steal time.
 * Availability combines the saved flag with the steal-time check.
 */
using System;
using Assets.Scripts.Extentions;
using Assets.Scripts.Player.Followers;

namespace Assets.Scripts.Services.GameData
{
    /// <summary>
    /// Which followers were saved and which one goes with the hero. A saved princess stays with
    /// the player only while her steal time is set.
    /// </summary>
    public class Followers
    {
        /// <summary>
        /// A missing key reads as null, and writing null deletes the key, so no follower counts as
        /// selected until one is written.
        /// </summary>
        public static readonly Observable<FollowerType?> SelectedFollowerType = new Observable<FollowerType?>(
            () => PlayerPrefs.HasKey("Followers.SelectedFollowerType") ? (FollowerType)PlayerPrefs.GetInt("Followers.SelectedFollowerType", 0) : (FollowerType?)null,
            value =>
            {
                if (value.HasValue)
                {
                    PlayerPrefs.SetInt("Followers.SelectedFollowerType", (int)value.Value);
                }
                else
                {
                    UnityEngine.PlayerPrefs.DeleteKey("Followers.SelectedFollowerType");
                }
            });

        public static bool GetWasFollowerSaved(FollowerType followerType)
        {
            // The key ends with the enum member's name, such as Followers.WasSaved.Fay, so
            // renaming a member loses its saved flag.
            return PlayerPrefs.GetBoolean("Followers.WasSaved." + followerType, false);
        }

        public static void SetWasFollowerSaved(FollowerType followerType, bool value)
        {
            PlayerPrefs.SetBoolean("Followers.WasSaved." + followerType, value);
        }

        public static bool GetIsFollowerAvailable(FollowerType followerType)
        {
            return GetWasFollowerSaved(followerType) && (followerType != FollowerType.Princess || IsPrincessStealTimeSet);
        }

        public static bool IsPrincessStealTimeSet
        {
            get { return PlayerPrefs.HasKey("Followers.PrincessNextStealTime"); }
        }

        public static DateTime PrincessNextStealTime
        {
            // A missing or unreadable value reads as DateTime.MinValue.
            get { return PlayerPrefs.GetDateTime("Followers.PrincessNextStealTime", DateTime.MinValue); }
            set { PlayerPrefs.SetDateTime("Followers.PrincessNextStealTime", value); }
        }

        public static void RemovePrincessStealTime()
        {
            UnityEngine.PlayerPrefs.DeleteKey("Followers.PrincessNextStealTime");
        }
    }
}
