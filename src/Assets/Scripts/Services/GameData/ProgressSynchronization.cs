/*
 * Stores whether progress sync is switched on and which account it uses, by id and by name.
 * Nothing ties the three values together: turning sync off leaves the account fields as they were,
 * and each value reads its default until it is written.
 */
namespace Assets.Scripts.Services.GameData
{
    public class ProgressSynchronization
    {
        public static bool GameProgressIsSyncActivated
        {
            get { return PlayerPrefs.GetBoolean("ProgressSynchronization.GameProgressIsSyncActivated", false); }
            set { PlayerPrefs.SetBoolean("ProgressSynchronization.GameProgressIsSyncActivated", value); }
        }

        public static string GameProgressSyncAccountId
        {
            get { return PlayerPrefs.GetString("ProgressSynchronization.GameProgressSyncAccountId", string.Empty); }
            set { PlayerPrefs.SetString("ProgressSynchronization.GameProgressSyncAccountId", value); }
        }

        public static string GameProgressSyncAccountName
        {
            get { return PlayerPrefs.GetString("ProgressSynchronization.GameProgressSyncAccountName", string.Empty); }
            set { PlayerPrefs.SetString("ProgressSynchronization.GameProgressSyncAccountName", value); }
        }
    }
}
