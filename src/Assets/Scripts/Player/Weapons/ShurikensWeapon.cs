/*
 * Shuriken launcher that throws a fan of shurikens on each use. Use does nothing while the owner
 * has StopShooting set. Otherwise, for each prefab listed for the current level, it spawns that
 * prefab at the owner's position plus the offset of the same index. It launches it with the force
 * of that index and credits the owner as Source. It then plays the sound if allowed. Dropping runs
 * the base drop three times.
 */
using System;
using Assets.Scripts.Services;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.Scripts.Player.Weapons
{
    public sealed class ShurikensWeapon : Weapon
    {
        [SerializeField]
        private Shuriken _projectilePrefab;

        [SerializeField]
        private LevelParameters[] _levelParameters;
            
        [SerializeField]
        private Vector3 _projectileOffset;
            
        [SerializeField]
        private AudioSource _audioSource;
            
        /// <summary>
        /// _forces and _projectilesOffsets are indexed by projectile slot and shared by every
        /// level. Each must be at least as long as the largest level's Projectiles array.
        /// </summary>
        [SerializeField] private Vector2[] _forces;

        [SerializeField] 
        private Vector3[] _projectilesOffsets;
            
        private bool _cooldown = false;

        public override int MaxLevel
        {
            get { return _levelParameters.Length; }
        }

        public override WeaponType Type
        {
            get { return WeaponType.Shurikens; }
        }
            
        protected override void Start()
        {
            base.Start();
                
            // Replaces the serialized reference with the AudioSource on this object.
            _audioSource = GetComponent<AudioSource>();
        }

        public override void Use()
        {
            if (Owner.StopShooting == true)
            {
                return;
            }

            _cooldown = true;

            for (int i = 0; i <=  _levelParameters[(int)Level - 1].Projectiles.Length -1; i++)
            {
                Shuriken shuriken = Instantiate(_levelParameters[(int)Level - 1].Projectiles[i],
                    Owner.CachedTransform.position + _projectilesOffsets[i], Quaternion.identity);
                shuriken.Shot(_forces[i]);
                // Source is set after Shot; it is only read when the shuriken hits a monster.
                shuriken.Source = Owner.gameObject;
            }

            if (GameData.Settings.IsSoundsTurnedOff == false)
            {
                _audioSource.Play();
            }
        }

        public override void Drop(Vector3 dropPosition)
        {
            // Calls base.Drop three times at the same position.
            for (int i = 0; i < 3; i++)
            {
                base.Drop(dropPosition);
            }
        }

        [Serializable]
        private sealed class LevelParameters
        {
            [SerializeField] 
            private Shuriken[] _projectiles;

            public Shuriken[] Projectiles
            {
                get { return _projectiles; }
            }
        }
    }
}
