/*
 * Detonates its linked rocket as soon as this object is no longer visible to any camera.
 */
using UnityEngine;

namespace Assets.Scripts.Player.Weapons
{
    public class ProjectileDestroyer : MonoBehaviour
    {
        [SerializeField] private RocketProjectile _projectile;

        void OnBecameInvisible()
        {
            _projectile.Detonate();
        }
    }
}
