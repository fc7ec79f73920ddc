/*
 * Base follower projectile. Awake gives it one push of _force. Initialize shifts it by its
 * follower's position and limits its lifetime. On touching a living monster it deals damage
 * through the follower's Attack.
 */
using UnityEngine;

namespace Assets.Scripts.Player.Followers
{
    public class HeroFollowerProjectile : MonoBehaviour
    {
        [SerializeField]
        protected float _lifeTime;

        protected Follower _follower;

        [SerializeField]
        protected Vector2 _force;

        protected Rigidbody2D _rigidBody;
        protected Transform _transform;

        private void Awake()
        {
            _rigidBody = GetComponent<Rigidbody2D>();
            _transform = GetComponent<Transform>();

            // The force is applied in Awake, before Initialize, so its direction comes only from
            // _force.
            _rigidBody.AddForce(_force);
        }

        public virtual void Initialize(Follower follower)
        {
            _follower = follower;
            // The prefab's own position acts as an offset. A prefab at (0,1,0) with its follower
            // at (5,2,0) ends up at (5,3,0).
            _transform.position += _follower.CachedTransform.position;

            // Attack relies on _follower, so Initialize must be called before any hit.
            Destroy(this.gameObject, _lifeTime);
        }

        protected virtual void Attack(Monster monster)
        {
            _follower.Attack(monster);
        }

        protected virtual void OnTriggerEnter2D(Collider2D myTrigger)
        {
            if (myTrigger.gameObject.layer == LayersData.WallLayer || myTrigger.gameObject.layer == LayersData.MonstersLayer)
            {
                if (myTrigger.gameObject.GetComponent<Monster>())
                {
                    var monster = myTrigger.gameObject.GetComponent<Monster>();

                    if(monster != null && !monster.IsDead)
                    {
                        Attack(monster);
                    }
                }
            }
        }
    }
}
