using Assets.Scripts.Extentions;
using UnityEngine;

namespace Assets.Scripts.Player.Weapons
{
    /// <summary>
    /// A weapon held by the hero's WeaponsController. Level 0 means not yet owned in this round;
    /// only the weapon whose IsActive is set is shown and used.
    /// </summary>
    public abstract class Weapon : MonoBehaviour
    {
        [SerializeField]
        private GameObject _dropPrefab;

        private readonly Observable<int> _level = new Observable<int>(0);
        private readonly Observable<bool> _isActive = new Observable<bool>(false);

        public abstract int MaxLevel { get; }

        public abstract WeaponType Type { get; }

        public CharacterController Owner { get; private set; }

        public Observable<int> Level
        {
            get { return _level; }
        }

        public Observable<bool> IsActive
        {
            get { return _isActive; }
        }

        public virtual void Initialize(CharacterController owner)
        {
            Owner = owner;
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public abstract void Use();

        /// <summary>
        /// Leaves one copy of the weapon's drop at the position.
        /// </summary>
        public virtual void Drop(Vector3 dropPosition)
        {
            Instantiate(_dropPrefab, dropPosition, Quaternion.identity);
        }

        public virtual void AdjustColor(Color color)
        {
            foreach (var spriteRenderer in GetComponentsInChildren<SpriteRenderer>(true))
            {
                spriteRenderer.color = color;
            }
        }
    }
}
