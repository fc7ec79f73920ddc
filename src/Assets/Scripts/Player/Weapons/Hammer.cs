/*
 * Hammer weapon that strikes when its owner reports a performed attack. Initialize subscribes to
 * the owner's PerformedAttack event and Start subscribes to level changes; OnDestroy removes both.
 * Each attack event shakes the camera, plays the animation and sound, damages the monster for the
 * current level, and spawns a HammerWave. That wave calls back into Attack for each monster it
 * touches. Level changes enlarge the hammer head.
 */
using System;
using Assets.Scripts.Services;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.Scripts.Player.Weapons
{
    public sealed class Hammer : Weapon
    {
        [SerializeField] private LevelParameters[] _levelParameters;
        [SerializeField] private AudioSource _audioSource;
        [SerializeField] private Animator _animator;
        [SerializeField] private GameObject _hammerHead;

        [SerializeField] private HammerWave _hammerWavePref;
            
        public override int MaxLevel
        {
            get { return _levelParameters.Length; }
        }

        public override WeaponType Type
        {
            get { return WeaponType.Hammer; }
        }

        public override void Initialize(CharacterController owner)
        {
            base.Initialize(owner);

            owner.PerformedAttack += OwnerOnPerformedAttack;
                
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
            CameraScript.Shake();

            _animator.Play("Attack");
            if (GameData.Settings.IsSoundsTurnedOff == false)
            {
                _audioSource.Play();
            }
        }
            
        private void LevelOnChanging(int currentLevel, int nextLevel)
        {
            // Scales on every level change, whether active or not: three changes give 1.08³ ≈ 1.26
            // times the size.
            _hammerHead.transform.localScale *= 1.08f;
        }

            
        private void OwnerOnPerformedAttack(CharacterController characterController, Monster monster)
        {
            // Events that arrive while the weapon is inactive are ignored entirely, so there is no
            // sound, no shake and no wave.
            if (IsActive == false) 
            {
                return;
            }

            Use(); 

            if (monster != null)
            {
                monster.ReceiveDamage(Owner.gameObject, WeaponType.Hammer,
                    _levelParameters[(int) Level -1].Damage); 

                // The wave is placed one unit lower on z than the hammer, with no rotation.
                HammerWave wave = Instantiate(_hammerWavePref, transform.position + new Vector3(0, 0, -1), Quaternion.identity);
                // The wave grows by 5% for each level above 1. At level 3 it is scaled by 1 + 2 ×
                // 0.05 = 1.1.
                wave.transform.localScale *= 1.0f+((int) Level - 1) * 0.05f; 
                // The wave needs this reference so it can report its own hits back through Attack.
                wave.Hammer = this;
            }
        }
            
        /// <summary>
        /// Entry point for the wave's hits. Each hit calls Use again, so the camera shakes and the
        /// animation restarts for every monster the wave touches.
        /// </summary>
        public void Attack(Monster monster)
        {
            if (IsActive == false)
            {
                return;
            }

            Use();

            if (monster != null)
            {
                monster.ReceiveDamage(Owner.gameObject, WeaponType.Hammer,
                    _levelParameters[(int)Level - 1].Damage);
            }
        }
            
        protected override void OnDestroy()
        {
            base.OnDestroy();
            Level.Changing -= LevelOnChanging;
            Owner.PerformedAttack -= OwnerOnPerformedAttack;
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
