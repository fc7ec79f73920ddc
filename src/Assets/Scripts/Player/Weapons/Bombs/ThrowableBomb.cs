/*
 * Bomb variant that launches itself on Start by applying the serialized force once to its
 * rigidbody, and plays its assigned audio source unless sounds are off.
 */
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.Player.Weapons.Bombs
{
    [RequireComponent(typeof(Rigidbody2D))]
    public sealed class ThrowableBomb : BombProjectile
    {
        [SerializeField]
        private Vector2 _applicableForce;

        [SerializeField]
        private AudioSource _audioSource;

        private void Start()
        {
            GetComponent<Rigidbody2D>().AddForce(_applicableForce);

            if (GameData.Settings.IsSoundsTurnedOff == false)
            {
                _audioSource.Play();
            }
        }
    }
}
