/*
 * Weapon that hooks the owner's OnDash event in Initialize and unhooks it in OnDestroy. On each
 * dash, while the weapon is active, it calls Use, which spawns a throwable bomb at the throw
 * offset. TryToDrop spawns a droppable bomb at the drop offset, but no more often than the
 * cooldown allows. Both kinds of bomb pass through Setup, which hands them the owner together with
 * the current level's timeout and explosion offsets.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Player.Weapons.Bombs
{
    /// <summary>
    /// Throws a bomb on each dash and drops one on a monster the hero lands on. Each bomb explodes
    /// after its level's timeout, once per explosion offset.
    /// </summary>
    public sealed class Bomb : Weapon
    {
        [SerializeField] private ThrowableBomb _throwableBombPrefab;
        [SerializeField] private DroppableBomb _droppableBombPrefab;
        [SerializeField] private Vector3 _throwOffset;
        [SerializeField] private Vector3 _dropOffset;
        [SerializeField] private float _dropCooldown;
        [SerializeField] private LevelParameters[] _levelParameters;

        /// <summary>
        /// Starts at zero, so the first TryToDrop call always drops a bomb.
        /// </summary>
        private float _nextDropTime;

        public override int MaxLevel
        {
            get { return _levelParameters.Length; }
        }

        public override WeaponType Type
        {
            get { return WeaponType.Bomb; }
        }

        public override void Initialize(CharacterController owner)
        {
            base.Initialize(owner);
            // Removed again in OnDestroy; otherwise the owner's dash event would keep invoking
            // this handler after the weapon is destroyed.
            owner.OnDash += OwnerOnDash;
        }

        private void OwnerOnDash()
        {
            if (IsActive == false)
            {
                return;
            }

            Use();
        }

        public override void Use()
        {
            if (Owner.StopShooting == true)
            {
                return;
            }

            Setup(Instantiate(_throwableBombPrefab, Owner.CachedTransform.position + _throwOffset, Quaternion.identity));
        }

        /// <summary>
        /// Landing on a monster reports every contact step, so at most one bomb drops per
        /// _dropCooldown seconds.
        /// </summary>
        public void TryToDrop()
        {
            if (Time.time < _nextDropTime)
            {
                return;
            }

            // Example: with a 0.5 s cooldown, a drop at 10.0 s sets the next allowed drop to 10.5
            // s, so a call at 10.3 s returns without dropping.
            _nextDropTime = Time.time + _dropCooldown;
            Setup(Instantiate(_droppableBombPrefab, Owner.CachedTransform.position + _dropOffset, Quaternion.identity));
        }

        private void Setup(BombProjectile bomb)
        {
            // Level is one-based, so level 1 uses the first parameter set and MaxLevel uses the
            // last.
            var parameters = _levelParameters[(int)Level - 1];
            bomb.SetupExplosion(Owner, parameters.Timeout, parameters.ExplosionOffsets);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Owner.OnDash -= OwnerOnDash;
        }

        [Serializable]
        private sealed class LevelParameters
        {
            [SerializeField] private float _timeout;
            [SerializeField] private float[] _explosionOffsets;

            public float Timeout
            {
                get { return _timeout; }
            }

            public float[] ExplosionOffsets
            {
                get { return _explosionOffsets; }
            }
        }
    }
}
