/*
 * Lance weapon that thrusts on dash. Initialize subscribes Use directly to the owner's OnDash, so
 * each dash plays the Attack animation. Start subscribes to level changes, and OnDestroy undoes
 * both. Hits arrive through Attack from the lance head, which shakes the camera, plays the sound
 * and deals the level's damage. Use itself does no shake or sound; those happen only on a hit.
 */
using System;
using Assets.Scripts.Services;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.Scripts.Player.Weapons
{
    public sealed class Lance : Weapon
    {
        [SerializeField] private LevelParameters[] _levelParameters;
        [SerializeField] private AudioSource _audioSource;
        [SerializeField] private Animator _animator;
        [SerializeField] private GameObject _lanceHead;

        public override int MaxLevel
        {
            get { return _levelParameters.Length; }
        }

        public override WeaponType Type
        {
            get { return WeaponType.Lance; }
        }

        public override void Initialize(CharacterController owner)
        {
            base.Initialize(owner);
            
            owner.OnDash += Use;
        }
            
        protected override void Start()
        {
            base.Start();
            Level.Changing += LevelOnChanging;
            // Replaces the serialized reference with the AudioSource on this object.
            _audioSource = GetComponent<AudioSource>();
        }

        public override void Use()
        {
            _animator.Play("Attack");
        }
            
        private void LevelOnChanging(int currentLevel, int nextLevel)
        {
            // Grows 9% on every level change, active or not; two changes give about 1.188 times
            // the size.
            _lanceHead.transform.localScale *= 1.09f;
        }
            
        public void Attack(Monster monster)
        {
            if (IsActive == false)
            {
                return;
            }
           
            CameraScript.Shake();
            if (GameData.Settings.IsSoundsTurnedOff == false)
            {
                _audioSource.Play();
            }

            if (monster != null)
            {
                // Level 1 reads entry 0 of the table.
                monster.ReceiveDamage(Owner.gameObject, WeaponType.Lance,
                    _levelParameters[(int) Level -1].Damage); 
            }
        }
            
        protected override void OnDestroy()
        {
            base.OnDestroy();
            Level.Changing -= LevelOnChanging;
            // Removes the same method group that Initialize added. Delegates built from the same
            // method and target compare equal, so the removal matches.
            Owner.OnDash -= Use;
        }
            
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
