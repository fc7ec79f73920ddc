/*
 * Self-propelled rocket that turns its sprite to follow its velocity and explodes once. Awake
 * caches the transform and rigidbody, and Start gives the rocket an initial push. Update keeps
 * pushing with _force until _flyTime, then detonates once _lifeTime passes. It also detonates on
 * contact with the monster, wall, Pushable or NotPushableL layers, or when ProjectileDestroyer
 * sees it leave the screen. Detonate spawns an explosion credited to the weapon's owner, frees a
 * slot on the launching Rockets weapon, and destroys the object two seconds later.
 */
using System;
using Assets.Scripts.Services;
using UnityEngine;


namespace Assets.Scripts.Player.Weapons
{
    public class RocketProjectile : MonoBehaviour
    {
        [SerializeField]  private float   _lifeTime;
        [SerializeField]  private float   _flyTime;
        private float     _lifeTimer;

        public AudioClip HitSound;
        private Transform _monsterTransform;

        private Transform _transform;
        private Rigidbody2D _rigidBody;
        private Vector3 _hitPos;
        private bool _isHit;

        private float _x, _y;
        
        [SerializeField]
        private float _damage;
        
        [SerializeField]
        private Vector2 _force = new Vector2();

        [SerializeField]
        private Vector2 _startForce = new Vector2();

        /// <summary>
        /// The launching weapon, set by Rockets.Use. It supplies the explosion's source and
        /// receives the slot release.
        /// </summary>
        public Rockets Weapon;
        
        
        [SerializeField]
        private Explosion _explosionPrefab;

        [SerializeField]
        private Vector3 _detonationOffset;

        private Vector2 _velocityVector;

        /// <summary>
        /// Copied in by Rockets.Use from the current level's data.
        /// </summary>
        public float[] ExplosionTimeOffsets;

        [SerializeField] private ParticleSystem _particles;

        private bool _isDetonated;
        [SerializeField] private SpriteRenderer _rocketSprite;

        public GameObject Source { get; set; }

        void Awake()
        {
            _transform = transform;
            _rigidBody = GetComponent<Rigidbody2D>();
        }
        void Start()
        {
            _rigidBody.AddForce(_startForce);

        }

        void Update()
        {
            _velocityVector = _rigidBody.velocity;
            _velocityVector.Normalize();
            // Acos of the normalized y gives the angle from straight up, from 0 to 180 degrees,
            // then 90 is subtracted. For example, velocity (1, 0) gives acos(0) = 90°, minus 90 =
            // 0, so no rotation; straight up gives -90°. A zero velocity normalizes to zero and
            // also gives 0.
            transform.localRotation = Quaternion.AngleAxis((float)(Math.Acos(_velocityVector.y) * 180.0d / Math.PI) - 90f,Vector3.back);
            _lifeTimer += Time.deltaTime;
            
            // Thrust is added every frame, but only during the first _flyTime seconds.
            if (_lifeTimer < _flyTime)
            {
                _rigidBody.AddForce(_force);
            }

            // The flag stops the lifetime check from firing again during the two seconds the
            // object lingers after detonating.
            if (_lifeTimer > _lifeTime && _isDetonated == false)
            {
                Detonate();
            }
        }

        void OnTriggerEnter2D(Collider2D myTrigger)
        {
            if (myTrigger.gameObject.layer == LayersData.MonstersLayer ||
                myTrigger.gameObject.layer == LayersData.WallLayer ||
                myTrigger.gameObject.layer == LayersData.Pushable ||
                myTrigger.gameObject.layer == LayersData.NotPushableL)
            {
                if (_isDetonated == false) 
                {
                    Detonate();
                }
            }
        }

        public void Detonate() 
        {
            // The flag is checked and set first so that no caller detonates the rocket twice.
            if (_isDetonated)
                return;
            _isDetonated = true;

            // Turning off the collider and going kinematic stop further triggers and movement
            // while the particles finish.
            GetComponent<BoxCollider2D>().enabled = false;
            GetComponent<Rigidbody2D>().velocity *= 0;
            GetComponent<Rigidbody2D>().isKinematic = true;
            _rocketSprite.enabled = false;

            var expl = Instantiate(_explosionPrefab, _transform.position + _detonationOffset, Quaternion.identity);
            if (expl != null)
            {
                // Weapon must already be set here; Rockets.Use sets it right after instantiating.
                expl.Source = Weapon.Owner.gameObject;
            }
            // Frees a launch slot.
            Weapon.RestoreProjectile();
        

            // Stop halts emission but leaves existing particles alive, so they can fade during the
            // 2-second delay before destruction.
            _particles.Stop();

            Destroy(this.gameObject, 2f);
        }

    }
}
