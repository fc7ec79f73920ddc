/*
 * Shuriken projectile that sticks into the first live monster it hits. Shot pushes it off, and
 * Update counts its lifetime and calls Stop to remove it once time runs out. On touching a monster
 * or wall-layer object that carries a live Monster, it deals damage credited to Source once. It
 * then either bounces away if the monster has disappeared or parents itself to the monster's mouth
 * and stops simulating. Pushable objects are sent Trig instead.
 */
using System;
using Assets.Scripts.Services;
using Assets.Scripts.Player.Weapons;
using UnityEngine;
using UnityEngine.Purchasing;
using Random = UnityEngine.Random;


public class Shuriken : MonoBehaviour
{

    	[SerializeField]  float   LifeTime;
    	private float     LifeTimer;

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
        private Animator _animator;
        
        [SerializeField] 
        private Vector2 _force = new Vector2();


        public GameObject Source { get; set; }

        void Start()
        {
            _transform = transform;
            _rigidBody = GetComponent<Rigidbody2D>();
        }

    	public void Shot(Vector2 force)
    	{
            // Fetched again here because Shot is called right after Instantiate, before Start has
            // cached the rigidbody.
            _rigidBody = GetComponent<Rigidbody2D>();
            _rigidBody.AddForce(force);
        }

    	void Update()
    	{
            LifeTimer += Time.deltaTime;
    		// LifeTime holds the serialized value until a hit or bounce resets it to 2 seconds.
    		if (LifeTimer > LifeTime)
    		{
    			Stop();
    		}
    	}

    	void Bounce()
    	{
    	    if (GameData.Settings.IsSoundsTurnedOff == false)
    	    {
                GetComponent<AudioSource>().PlayOneShot(HitSound);
            }

            _isHit = true;
    	    // Unlocks rotation so the shuriken can tumble as it falls away.
    	    _rigidBody.fixedAngle = false;
    		LifeTimer = 0;
    		LifeTime = 2.0f;
    		_rigidBody.velocity = new Vector2(0, 0);
    		_rigidBody.gravityScale = 3;

    		// Random integer kick: x from -300 up to 299 and y from 400 up to 799. With gravity
    		// scale 3 it arcs up and drops.
    		_x = Random.Range(-300, 300);
    		_y = Random.Range(400, 800);

    		_rigidBody.AddForce(new Vector2(_x, _y));
    	}

    	void Stop()
    	{
            _isHit = true;
    		_rigidBody.velocity = new Vector2(0, 0);
    		GetComponent<BoxCollider2D>().enabled = false;
            _rigidBody.simulated = false;
            _animator.Play("Idle");
            Destroy(this.gameObject);
        }

    	void OnTriggerEnter2D(Collider2D myTrigger)
    	{
    		// _isHit allows damage at most once per shuriken; Stop and Bounce set it as well.
    		if (!_isHit)
    		{
    		    if (myTrigger.gameObject.layer == LayersData.MonstersLayer ||
                    myTrigger.gameObject.layer == LayersData.WallLayer)
                {
    			    Monster monster = myTrigger.gameObject.GetComponent<Monster>();

    			    // Walls without a Monster and dead monsters return without changing any state,
    			    // so the shuriken keeps flying.
    			    if (monster == null || monster.IsDead)
                    {
                        return;
                    }

    			    _isHit = true;

                    monster.ReceiveDamage(Source, WeaponType.Shurikens, _damage);
    			    if (GameData.Settings.IsSoundsTurnedOff == false)
    			    {
                        GetComponent<AudioSource>().PlayOneShot(HitSound);
                    }

    			    GetComponent<BoxCollider2D>().enabled = false;
    			    if (monster.IsDisappeared == true)
    			    {
    				    Bounce();
                    }
    			    else if (_transform)
                    {
    				    _transform.parent = monster.Mouth.transform;
    				    _animator.Play("Idle");
    				    _rigidBody.simulated = false;
    			    }
    			    else
                    {
    				    Destroy(this.gameObject, Random.Range(0.0f, 3.0f));
    				    this.gameObject.SetActive(false);
    			    }

    			    // After sticking, this 2-second timer makes Update call Stop, which removes
    			    // the shuriken from the monster.
    			    LifeTimer = 0;
    			    LifeTime = 2.0f;
    		    }
    		    else if (myTrigger.gameObject.layer == LayersData.Pushable )
                {
    			    myTrigger.gameObject.SendMessage("Trig");
    		    }
    	    }
    	}
}
