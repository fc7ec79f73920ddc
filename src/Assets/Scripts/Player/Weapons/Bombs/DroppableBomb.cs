/*
 * Bomb variant that needs a rigidbody and an audio source, and on Start plays its clip once unless
 * sounds are turned off in settings.
 */
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.Player.Weapons.Bombs
{
    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(AudioSource))]
    public sealed class DroppableBomb : BombProjectile
    {
        private void Start()
        {
            AudioSource audioSource = GetComponent<AudioSource>();
            if (GameData.Settings.IsSoundsTurnedOff == false)
            {
                audioSource.PlayOneShot(audioSource.clip);
            }
        }
    }
}
