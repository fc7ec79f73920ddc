/*
 * Weapon that, when used, spawns every axe projectile listed for its current level. Each axe
 * appears at the owner's position plus the offset with the same index and keeps its prefab's own
 * rotation. The throw sound then plays unless sounds are turned off. Nothing happens while the
 * owner has shooting stopped.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Player.Weapons.Axes
{
    /// <summary>
    /// Throws the axes of its level when a dash ends and when the hero bumps into a monster.
    /// </summary>
    public sealed class Axe : Weapon
    {
        [SerializeField] private LevelParameters[] _levelParameters;
        [SerializeField] private AudioSource _audioSource;

        public override int MaxLevel
        {
            // Levels run from 1 to the number of configured parameter sets.
            get { return _levelParameters.Length; }
        }

        public override WeaponType Type
        {
            get { return WeaponType.Axe; }
        }

        public override void Use()
        {
            if (Owner.StopShooting == true)
            {
                return;
            }

            // Level is one-based, so level 1 reads entry 0 and MaxLevel reads the last entry.
            var parameters = _levelParameters[(int)Level - 1];
            for (int i = 0; i < parameters.AxesProjectiles.Length; i++)
            {
                // Offsets pair with projectiles by index, so each level's offset array must be at
                // least as long as its projectile array.
                Instantiate(parameters.AxesProjectiles[i], Owner.CachedTransform.position + parameters.AxesOffsets[i],
                    parameters.AxesProjectiles[i].transform.rotation);
            }

            if (GameData.Settings.IsSoundsTurnedOff == false)
            {
                _audioSource.Play();
            }
        }

        [Serializable]
        private sealed class LevelParameters
        {
            [SerializeField] private Vector3[] _axesOffsets;
            [SerializeField] private ThrowingKnifeShellScript[] _axesProjectiles;

            public ThrowingKnifeShellScript[] AxesProjectiles
            {
                get { return _axesProjectiles; }
            }

            public Vector3[] AxesOffsets
            {
                get { return _axesOffsets; }
            }
        }
    }
}
