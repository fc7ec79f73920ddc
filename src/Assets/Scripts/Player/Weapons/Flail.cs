/*
 * Flail weapon whose animation follows the owner's dash and whose damage comes from a per-level
 * table. Initialize subscribes to the owner's OnDash to play the Attack animation, Start
 * subscribes to level changes, and OnDestroy removes both handlers. Hits are reported from the
 * head through Attack, which shakes the camera, plays the sound and deals the current level's
 * damage. Each level change while the weapon is active enlarges the flail head.
 */
using System;
using Assets.Scripts.Services;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.Scripts.Player.Weapons
{
    public sealed class Flail : Weapon
    {
        [SerializeField] private LevelParameters[] _levelParameters;
        [SerializeField] private AudioSource _audioSource;
        [SerializeField] private Animator _animator;
        [SerializeField] private GameObject _flailHead;

        /// <summary>
        /// Levels count from 1, so the table length is the top level and level N reads entry N-1.
        /// </summary>
        public override int MaxLevel
        {
            get { return _levelParameters.Length; }
        }

        public override WeaponType Type
        {
            get { return WeaponType.Flail; }
        }

        public override void Initialize(CharacterController owner)
        {
            base.Initialize(owner);

            owner.OnDash += OwnerOnDash;
        }

        private void OwnerOnDash()
        {
            _animator.Play("Attack");
        }
            
        protected override void Start()
        {
            base.Start();
            Level.Changing += LevelOnChanging;
            // Replaces the serialized reference with the AudioSource on this same object.
            _audioSource = GetComponent<AudioSource>();
        }

        public override void Use()
        {
            CameraScript.Shake();
            if (GameData.Settings.IsSoundsTurnedOff == false)
            {
                _audioSource.Play();
            }
        }

        public void Attack(Monster monster)
        {
            if (IsActive == false)
            {
                return;
            }

            Use();
            if (monster != null)
            {
                // Level 1 reads _levelParameters[0], level 2 reads [1], and so on.
                monster.ReceiveDamage(Owner.gameObject, WeaponType.Flail,
                    _levelParameters[(int) Level -1].Damage);                
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Owner.OnDash -= OwnerOnDash;
            Level.Changing -= LevelOnChanging;
        }
            
        private void LevelOnChanging(int currentLevel, int nextLevel)
        {
            if (IsActive == true) 
            {
                // The scaling compounds: two level changes give 1.09 × 1.09 ≈ 1.188 times the
                // starting size.
                _flailHead.transform.localScale *= 1.09f; 
            }
        }
            
        /// <summary>
        /// Per-level data set in the inspector; it holds only the damage.
        /// </summary>
        [Serializable]
        private sealed class LevelParameters
        {
            [SerializeField]
            private int _damage;

            public int Damage
            {
                get { return _damage; }
            }
        }
    }
}
