using System.Linq;
using Assets.Scripts.Extentions;
using Assets.Scripts.Player.Spells;

namespace Assets.Scripts.Services.GameData
{
    /// <summary>
    /// The hero tower: its level, bought with stars, unlocks spells; its power and the spell the
    /// player selected.
    /// </summary>
    public class Tower
    {
        public static readonly Observable<int> CurrentLevel = new Observable<int>(
            () => PlayerPrefs.GetInt("Tower.CurrentLevel", 0), value => PlayerPrefs.SetInt("Tower.CurrentLevel", value));

        public static readonly Observable<SpellType?> SelectedSpellType = new Observable<SpellType?>(
            () => PlayerPrefs.HasKey("Tower.SelectedSpellType") ? (SpellType)PlayerPrefs.GetInt("Tower.SelectedSpellType", 0) : (SpellType?)null,
            value =>
            {
                if (value.HasValue)
                {
                    PlayerPrefs.SetInt("Tower.SelectedSpellType", (int)value.Value);
                }
                else
                {
                    UnityEngine.PlayerPrefs.DeleteKey("Tower.SelectedSpellType");
                }
            });

        public static int Power
        {
            get { return PlayerPrefs.GetInt("Tower.Power", 0); }
            set { PlayerPrefs.SetInt("Tower.Power", value); }
        }

        public static int MaxLevel
        {
            get { return GameSettings.TowerLevelUpgradePrices.Length; }
        }

        /// <summary>
        /// The stars that raise the tower from the given level to the next one.
        /// </summary>
        public static int GetLevelUpgradePrice(int level)
        {
            return GameSettings.TowerLevelUpgradePrices[level];
        }

        /// <summary>
        /// A random spell among those the current tower level has unlocked, or null when none is.
        /// </summary>
        public static SpellsData.DictionaryElement GetRandomAvailableSpellData()
        {
            var available = SpellsData.Instance.Where(e => e.Value.TowerLevel <= CurrentLevel.Value).ToList();
            return available.Count == 0 ? null : available[UnityEngine.Random.Range(0, available.Count)];
        }
    }
}
