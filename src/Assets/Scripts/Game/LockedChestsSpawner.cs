using UnityEngine;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// Hands SpawnController a locked chest each time the round's points pass another
    /// GameController.PointsToNextLockedChest.
    /// </summary>
    public class LockedChestsSpawner : MonoBehaviour
    {
        public static LockedChestsSpawner Instance;

        [SerializeField]
        private GameObject[] _chestPrefabs;

        private int _nextChestPoints;

        private void Awake()
        {
            Instance = this;
            _nextChestPoints = GameController.PointsToNextLockedChest;
            GameController.RoundStarted += GameControllerOnRoundStarted;
        }

        private void OnDestroy()
        {
            GameController.RoundStarted -= GameControllerOnRoundStarted;
        }

        private void GameControllerOnRoundStarted()
        {
            _nextChestPoints = GameController.PointsToNextLockedChest;
        }

        /// <summary>
        /// Returns a chest prefab to spawn, or null when none is due yet.
        /// </summary>
        public GameObject RequestChest()
        {
            if (GameController.Points < _nextChestPoints)
            {
                return null;
            }

            _nextChestPoints += GameController.PointsToNextLockedChest;
            return _chestPrefabs[Random.Range(0, _chestPrefabs.Length)];
        }
    }
}
