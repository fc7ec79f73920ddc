using System.Collections.Generic;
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
    }
}
