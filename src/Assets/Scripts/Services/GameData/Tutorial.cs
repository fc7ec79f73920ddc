/*
 * Stores two one-time tutorial flags, whether the free locked chest was used and whether the
 * revive was used; both read false until set.
 */
namespace Assets.Scripts.Services.GameData
{
    public class Tutorial
    {
        public static bool IsFreeLockedChestUsed
        {
            get { return PlayerPrefs.GetBoolean("Tutorial.IsFreeLockedChestUsed", false); }
            set { PlayerPrefs.SetBoolean("Tutorial.IsFreeLockedChestUsed", value); }
        }

        public static bool IsReviveUsed
        {
            get { return PlayerPrefs.GetBoolean("Tutorial.IsReviveUsed", false); }
            set { PlayerPrefs.SetBoolean("Tutorial.IsReviveUsed", value); }
        }
    }
}
