/*
 * Schedules a bomb's detonation and pins the bomb to whatever it lands on. SetupExplosion queues
 * delayed callbacks on the shared CoroutinesHolder singleton. One callback hides the sprite and
 * collider once the timeout passes. Each offset adds another callback that spawns an explosion at
 * the bomb's position at that moment, credited to the given character. When the trigger touches
 * the monster or wall layer, the bomb parents itself to that object and freezes its rigidbody, so
 * the explosions go off where it landed.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.Player.Weapons.Bombs
{
    public abstract class BombProjectile : MonoBehaviour
    {
        [SerializeField]
        private Transform _transform;

        [SerializeField]
        private Explosion _explosionPrefab;

        [SerializeField]
        private Vector3 _detonationOffset;

        /// <summary>
        /// Each offset is added to the timeout. For example, timeout 2 with offsets {0, 0.3} gives
        /// explosions at 2 s and 2.3 s. An empty array still hides the bomb but spawns no
        /// explosion.
        /// </summary>
        public void SetupExplosion(CharacterController characterController, float timeout, float[] explostionOffsets) 
        {
            MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(timeout, () => 
            {
                GetComponent<SpriteRenderer>().enabled = false;
                GetComponent<BoxCollider2D>().enabled  = false;
            });

            foreach (var offset in explostionOffsets)
            {
                MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(timeout + offset, () =>
                    {
                        // The position is read when the callback fires, so it follows the bomb if
                        // the bomb has been parented to a moving monster.
                        var expl = Instantiate(_explosionPrefab, _transform.position + _detonationOffset, Quaternion.identity);
                        if (expl != null)
                        {
                            expl.Source = characterController.gameObject;
                        }
                    });
            }
            
        }

        void OnTriggerEnter2D(Collider2D myTrigger)
        {
            if (myTrigger.gameObject.layer == LayersData.MonstersLayer || myTrigger.gameObject.layer == LayersData.WallLayer)
            {
                GetComponent<BoxCollider2D>().enabled = false;
                _transform.parent = myTrigger.gameObject.transform;
                // Zeroing the velocity and going kinematic stops physics from pulling the bomb
                // away from its new parent.
                GetComponent<Rigidbody2D>().velocity *= 0;
                GetComponent<Rigidbody2D>().isKinematic = true;
            }
        }
    }
}
