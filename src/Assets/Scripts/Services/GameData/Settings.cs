/*
 * Keeps the sound and blood switches in static fields, and each setter also writes its switch to
 * the prefs. Initialize must therefore run once at startup for the getters to reflect saved
 * choices; before that they read false. The other flags read and write the prefs directly. The
 * nested ProgressSynchronization exposes the same static members under Settings.
 */
namespace Assets.Scripts.Services.GameData
{
    public class Settings
    {
        private static bool _isSoundsTurnedOff;
        private static bool _isBloodTurnedOff;

        /// <summary>
        /// Saved at once, so the next session's Initialize reads it back.
        /// </summary>
        public static bool IsSoundsTurnedOff
        {
            get { return _isSoundsTurnedOff; }
            set
            {
                _isSoundsTurnedOff = value;
                PlayerPrefs.SetBoolean("Settings.IsSoundsTurnedOff", value);
            }
        }

        public static bool IsBloodTurnedOff
        {
            get { return _isBloodTurnedOff; }
            set
            {
                _isBloodTurnedOff = value;
                PlayerPrefs.SetBoolean("Settings.IsBloodTurnedOff", value);
            }
        }

        /// <summary>
        /// Read from the prefs on every access, unlike the two cached switches.
        /// </summary>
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
            _isSoundsTurnedOff = PlayerPrefs.GetBoolean("Settings.IsSoundsTurnedOff", false);
            _isBloodTurnedOff = PlayerPrefs.GetBoolean("Settings.IsBloodTurnedOff", false);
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
