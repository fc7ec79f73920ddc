/*
 * Stores how many locked chests of each rarity were gathered, one key per rarity name, reading
 * zero when nothing was stored.
 */
using Assets.Scripts.UI.LockedChests;

namespace Assets.Scripts.Services.GameData
{
    public class LockedChests
    {
        public static int GetGatheredLockedChestsCountByRarity(LockedChestRarity rarity)
        {
            return PlayerPrefs.GetInt("LockedChests.Gathered." + rarity, 0);
        }

        public static void SetGatheredLockedChestsCountByRarity(LockedChestRarity rarity, int count)
        {
            PlayerPrefs.SetInt("LockedChests.Gathered." + rarity, count);
        }
    }
}
