using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extentions;
using Assets.Scripts.Player.Spells;
using Assets.Scripts.UI.Windows;
using UnityEngine;

namespace Assets.Scripts.HeroTower
{
    /// <summary>
    /// The tower the hero starts each round from: one floor per tower level, stacked from
    /// _foundation, with the peak on top. At level 0 there is no tower and no peak.
    /// </summary>
    public class HeroTower : MonoBehaviour
    {
        [SerializeField]
        private Transform _foundation;
        [SerializeField]
        private TowerFloor[] _floorPrefabs;
        [SerializeField]
        private TowerFloor _peakPrefab;

        private readonly List<TowerFloor> _tower = new List<TowerFloor>();

        public List<TowerFloor> Tower
        {
            get { return _tower; }
        }

        public TowerFloor TowerPeak { get; private set; }

        /// <summary>
        /// Built in Awake, because the hero is placed on the peak in GameController.Start.
        /// </summary>
        private void Awake()
        {
            BuildTower();
        }

        /// <summary>
        /// Rebuilds the tower for the saved tower level; the floor prefab of level i is
        /// _floorPrefabs[i - 1].
        /// </summary>
        public void BuildTower()
        {
            foreach (var floor in _tower)
            {
                Destroy(floor.gameObject);
            }
            _tower.Clear();

            if (TowerPeak != null)
            {
                Destroy(TowerPeak.gameObject);
                TowerPeak = null;
            }

            var level = GameData.Tower.CurrentLevel.Value;
            if (level == 0)
            {
                return;
            }

            var connection = _foundation;
            for (int i = 0; i < level; i++)
            {
                var floor = Instantiate(_floorPrefabs[i], connection.position, Quaternion.identity, transform);
                _tower.Add(floor);
                connection = floor.Connection.transform;
            }

            TowerPeak = Instantiate(_peakPrefab, connection.position, Quaternion.identity, transform);
        }

        /// <summary>
        /// The upgrade-tower button: pays the next level's price in stars, raises and rebuilds the
        /// tower, puts the hero back on its peak and shows the spell the new level opens, which
        /// becomes the selected one, or the power notice when it opens none. Without enough stars
        /// nothing is paid.
        /// </summary>
        public void Upgrade()
        {
            int level = GameData.Tower.CurrentLevel;
            if (level >= GameData.Tower.MaxLevel)
            {
                return;
            }

            var price = GameData.Tower.GetLevelUpgradePrice(level);
            if (GameData.Resources.Stars.Value < price)
            {
                MonoSingleton<NotEnoughCrownsScreen>.Instance.Appear(ResourceType.Stars);
                return;
            }

            GameData.Resources.Stars.Value -= price;
            GameData.Tower.CurrentLevel.Value = level + 1;
            BuildTower();
            var spellData = SpellsData.Instance.FirstOrDefault(e => e.Value.TowerLevel == level + 1);
            if (spellData != null)
            {
                GameData.Tower.SelectedSpellType.Value = spellData.Key;
            }

            GameController.Instance.SetHero();
            var ui = GameController.Instance.UIController;
            if (spellData == null)
            {
                ui.TowerPowerUpgradeNotification.Show();
                return;
            }

            ui.TowerSpellInformationWindow.Show(spellData);
        }
    }
}
