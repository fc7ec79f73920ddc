namespace Assets.Scripts.Services.GameData
{
    public class Settings
    {
        public static bool IsSoundsTurnedOff { get; private set; }

        public static bool IsBloodTurnedOff { get; private set; }

        public static bool HadWeapon
        {
            get { return PlayerPrefs.GetBoolean("Settings.HadWeapon", false); }
            set { PlayerPrefs.SetBoolean("Settings.HadWeapon", value); }
        }

        /// <summary>
        /// Reads the sound and blood switches saved by an earlier session.
        /// </summary>
        public static void Initialize()
        {
            IsSoundsTurnedOff = PlayerPrefs.GetBoolean("Settings.IsSoundsTurnedOff", false);
            IsBloodTurnedOff = PlayerPrefs.GetBoolean("Settings.IsBloodTurnedOff", false);
        }

        public class ProgressSynchronization : global::Assets.Scripts.Services.GameData.ProgressSynchronization
        {
        }

        public class DailyQuests
        {
            public static bool HasUnreviewedQuests
            {
                get { return PlayerPrefs.GetBoolean("Settings.DailyQuests.HasUnreviewedQuests", false); }
                set { PlayerPrefs.SetBoolean("Settings.DailyQuests.HasUnreviewedQuests", value); }
            }
        }
    }
}
