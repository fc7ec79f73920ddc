/*
 * Weapon that, when used, spawns every spear projectile listed for its current level. Each spear
 * appears at the owner's position plus the offset with the same index and keeps its prefab's
 * rotation. The throw sound then plays unless sounds are turned off. Nothing happens while the
 * owner has shooting stopped.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Player.Weapons
{
    /// <summary>
    /// Throws the spears of its level when a dash ends.
    /// </summary>
    public sealed class ThrowingSpears : Weapon
    {
        [SerializeField] private LevelParameters[] _levelParameters;
        [SerializeField] private AudioSource _audioSource;

        public override int MaxLevel
        {
            get { return _levelParameters.Length; }
        }

        public override WeaponType Type
        {
            get { return WeaponType.Spears; }
        }

        public override void Use()
        {
            if (Owner.StopShooting == true)
            {
                return;
            }

            // Level is one-based, so level 1 reads entry 0 and MaxLevel reads the last entry.
            var parameters = _levelParameters[(int)Level - 1];
            for (int i = 0; i < parameters.SpearsProjectiles.Length; i++)
            {
                // Offsets pair with projectiles by index, so each offset array must be at least as
                // long as its projectile array.
                Instantiate(parameters.SpearsProjectiles[i], Owner.CachedTransform.position + parameters.SpearsOffsets[i],
                    parameters.SpearsProjectiles[i].transform.rotation);
            }

            if (GameData.Settings.IsSoundsTurnedOff == false)
            {
                _audioSource.Play();
            }
        }

        [Serializable]
        private sealed class LevelParameters
        {
            [SerializeField] private Vector3[] _spearsOffsets;
            [SerializeField] private ThrowingKnifeShellScript[] _spearsProjectiles;

            public ThrowingKnifeShellScript[] SpearsProjectiles
            {
                get { return _spearsProjectiles; }
            }

            public Vector3[] SpearsOffsets
            {
                get { return _spearsOffsets; }
            }
        }
    }
}
