/*
 * Rocket launcher that limits how many of its rockets can be in flight at once. Use refuses while
 * the owner has StopShooting set or the in-flight count has reached the current level's
 * MaxProjectiles. Otherwise it spawns the level's prefab at the owner's position plus an offset,
 * passes it the level's explosion offsets and a back-reference, and counts it. Each rocket calls
 * RestoreProjectile when it detonates, which frees its slot. Attack applies the level's damage to
 * a monster while the weapon is active.
 */
using System;
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.Player.Weapons
{
    public sealed class Rockets : Weapon
    {
        [SerializeField]
        private Vector3 _projectileOffset;
        
        [SerializeField] 
        private LevelParameters[] _levelParameters;

        /// <summary>
        /// Number of rockets in flight, raised in Use and lowered by RestoreProjectile. It is
        /// serialized, so its starting value comes from the inspector.
        /// </summary>
        [SerializeField] private int _curProjectiles;
        private int _maxProjectiles;


        public override int MaxLevel
        {
            get { return _levelParameters.Length; }
        }

        public override WeaponType Type
        {
            get { return WeaponType.Rockets; }
        }

        public void Attack(Monster monster)
        {
            if (IsActive == false)
            {
                return;
            }

            if (monster != null)
            {
                monster.ReceiveDamage(Owner.gameObject, WeaponType.Rockets,
                    _levelParameters[(int) Level -1].Damage);
            }
        }
        public override void Use()
        {
            // With MaxProjectiles 2 and two rockets airborne, a third press does nothing until one
            // of them detonates.
            if (Owner.StopShooting == true || _curProjectiles >= _levelParameters[(int)Level - 1].MaxProjectiles)
            {
                return;
            }

            RocketProjectile prefab = _levelParameters[(int) Level - 1].ProjectilePrefab;

            RocketProjectile proj = Instantiate(prefab,  Owner.CachedTransform.position + _projectileOffset,
                prefab.transform.rotation);
            proj.ExplosionTimeOffsets = _levelParameters[(int) Level - 1].ExplosionTimeOffsets;
            proj.Weapon = this;
            _curProjectiles++;
        }

        public void RestoreProjectile()
        {
            // The guard keeps the count from going below zero if more restores arrive than
            // launches.
            if (_curProjectiles > 0)
            {
                _curProjectiles--;
            }
        }
        
        [Serializable]
        private sealed class LevelParameters
        {
            [SerializeField]
            private RocketProjectile _projectilePrefab;

            [SerializeField]
            private int _damage;

            [SerializeField]
            private float[] _explosionTimeOffsets;

            [SerializeField]
            private int _maxProjectiles;

            public RocketProjectile ProjectilePrefab
            {
                get { return _projectilePrefab; }
            }

            public int Damage
            {
                get { return _damage; }
            }

            public float[] ExplosionTimeOffsets
            {
                get { return _explosionTimeOffsets; }
            }

            public int MaxProjectiles
            {
                get { return _maxProjectiles; }
            }
        }

    }
}
