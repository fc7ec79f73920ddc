using UnityEngine;

namespace Assets.Scripts.HeroTower
{
    /// <summary>
    /// One piece of the hero tower; the next piece, or the hero, stands on its Connection.
    /// </summary>
    public class TowerFloor : MonoBehaviour
    {
        [SerializeField]
        private GameObject _connection;

        public GameObject Connection
        {
            get { return _connection; }
        }
    }
}
