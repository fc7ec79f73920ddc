/*
 * An enemy that hops in a physics-driven cycle. It rests on the ground for a random delay, plays a
 * push animation, jumps with a force taken from a repeating Series, floats with reduced gravity
 * near the top of the arc, and then drops. Collision contact normals tell apart a side hit from
 * the player, the player landing on top, and plain ground contact. ReceiveDamage lowers hit points
 * and hands off to Death, which raises the static Died event once and picks a death presentation
 * from flags and the current player character. Speech bubbles share one NewDialog and the
 * _speechTimer cooldown, and monsters left off screen are destroyed by a timer in FixedUpdate.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Units;
using Assets.Scripts;
using Assets.Scripts.Player.Weapons;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.Services.GameData;

public class Monster : Unit
{
    /// <summary>
    /// Force applied by each Jump. When Series has entries it is overwritten from Series, otherwise
    /// the inspector value is reused.
    /// </summary>
    public float VertForce;
    /// <summary>
    /// Seconds since the current jump began. It accumulates in FixedUpdate while _jumping and is
    /// reset by Grounded. The collision handlers need it above 0.2 before a contact counts as
    /// landing, so the contact at take-off is not read as ground.
    /// </summary>
    public float JumpTime;
    public bool _jumping;
    public bool _pushing;
    /// <summary>
    /// Duration of the push animation before Jump fires.
    /// </summary>
    public float PushTime;
    private float _curPushTime = 0;
    public float[] Series; // serie series
    public int SeriesPhase = 0; // current jump

    private readonly string[] PainSpeeches = { "Ouch!", "NOT MY\nDAY!", "AH!", "CHEETER!", "NOOO!", };
    private Animator _anim;

    public bool isGrounded = false;
    /// <summary>
    /// Upper bound of the random rest before pushing. GiftDeath raises it to 2.
    /// </summary>
    private float _groundedTimeout = 0.2f;
    private float _groundedTimer;
    private bool _hover = false;
    private bool _drop = false;
    /// <summary>
    /// Seconds the monster floats at reduced gravity before the drop.
    /// </summary>
    public float HoverTimeout;
    private float _hoverTimer;
    /// <summary>
    /// Set by every death path. It blocks a second Death or FallDeath, stops Jump from reading
    /// Series, and suppresses speech.
    /// </summary>
    public bool IsDead;
    /// <summary>
    /// Set when the body is hidden. ReceiveDamage returns at once while it is true.
    /// </summary>
    public bool IsDisappeared = false;
    /// <summary>
    /// Gates all jump, grounded, detonation and speech-cooldown logic in FixedUpdate. The
    /// off-screen destroy timer runs regardless.
    /// </summary>
    public bool IsJumping = true;
    /// <summary>
    /// Debounce for side hits. It is set in OnCollisionEnter2D and cleared by Update after 0.2 s,
    /// so the player's Attack runs at most once in that window.
    /// </summary>
    private bool _isHit = false;

    private int BloodNum;
    public CoinScript Coin;
    /// <summary>
    /// ReceiveDamage subtracts from this. With exactly 1 left the helmet falls off, and at 0 or
    /// below Death runs.
    /// </summary>
    public float HitPoints = 1;
    private float HitedTimer;
    private Transform _transform;
    public GameObject FatalityObj;
    public AudioClip JumpSound;   
    public GameObject Shield;
    /// <summary>
    /// Indexed with the same SeriesPhase as Series, so it needs at least as many entries whenever a
    /// Shield is assigned.
    /// </summary>
    public bool[] NonShieldPhase; // during this phase shield hides
    /// <summary>
    /// While true, ReceiveDamage ignores every weapon type except Bomb.
    /// </summary>
    public bool ShieldOn = false;

    /// <summary>
    /// Unit axes used by GiftDeath to rebuild the position with z set to 0.
    /// </summary>
    private Vector3 _vector3x = new Vector3(1f,0,0);
    private Vector3 _vector3y = new Vector3(0,1f,0);

    private Rigidbody2D _rigidbody;
    
    public int Coins;
    public bool IsBoss;

    public GameObject Flash;
    private Animator _flashAnim;

    /// <summary>
    /// Set when the player lands on top. It is cleared once vertical velocity is exactly 0, and
    /// that also starts a grounded rest.
    /// </summary>
    public bool _isPressing = false;

    public TntScript TnT;
    /// <summary>
    /// After Detonate, FixedUpdate counts this up. Past DetonateTimeout it calls TnT.Detonate on
    /// every step while TnT is assigned and the monster is alive.
    /// </summary>
    private bool _isDetonating = false;
    private float _detonateTimer;
    public float DetonateTimeout;

    public GameObject AxeWeapon;
    public GameObject ClubWeapon;

    private BoxCollider2D _boxCollider;
    private AudioSource _audioSource;


    #region SPEECH
    public DialogScript Dialog;
    public GameObject Mouth;
    public LevelController LevelController;
    public Transform LcTransform;

    /// <summary>
    /// Shared speech cooldown, reset to _speechTimeout by most bubbles. It only counts down inside
    /// the IsJumping block of FixedUpdate.
    /// </summary>
    private float _speechTimer;
    private float _speechTimeout = 3f;

    public ParticleSystem WhiteBloodParticles;
    #endregion

    #region Visibility

    [SerializeField]
    private bool _isVisible;

    [SerializeField]
    private bool _toDestroy;

    [SerializeField]
    private float _toDestroyTimer;

    #endregion

    #region peasant of unclear origins & fear of santa


    /// <summary>
    /// Enabled by Combat(). While jumping, horizontal velocity is then pushed toward CombatSpeed.
    /// </summary>
    [SerializeField]
    private bool _isCombat;
    public Vector2 CombatSpeed;

    /// <summary>
    /// The single live speech bubble. Each new bubble destroys the previous one first.
    /// </summary>
    private DialogScript NewDialog;
    #endregion

    #region Sheep



    public Sprite SheepSprite;

    public AudioClip SheepSound;

    /// <summary>
    /// Makes TurnToSheep run only once.
    /// </summary>
    private bool _isSheep;


    #endregion

    #region Helmet

    public HelmScript Helm;

    #endregion

    #region whithe monster
    public GameObject WhideEyes;
    #endregion

    #region Gift

    [SerializeField]
    private SheepScript GiftBox;

    [SerializeField]
    private Sprite _giftBoxSprite;

    #endregion

    #region biter

    [SerializeField]
    private MonsterBiter _biterComponent;

    #endregion

    #region mw4 monster
    [SerializeField]
    private bool _isBig;
    #endregion

    #region mw5 monster
    [SerializeField]
    private bool _isHairy;
    public bool IsHairy => _isHairy;
    #endregion

    #region mw7 skeleton

    /// <summary>
    /// Suppresses red blood in ReceiveDamage and routes Death to SkeletonDeath.
    /// </summary>
    [SerializeField]
    private bool _isSkeleton;

    [SerializeField]
    private SpriteRenderer _spriteRenderer;

    /// <summary>
    /// This monster's own trigger zone. Layer-15 triggers other than this one kill the monster, and
    /// death disables it.
    /// </summary>
    [SerializeField]
    private Collider2D _selfDeathTrigger;

    #endregion

    #region

    /// <summary>
    /// A y of 0 counts as unset, and Start then replaces it with (0, 0.66).
    /// </summary>
    [SerializeField]
    private Vector2 _centerOfMass;

    #endregion

    #region mw8

    [SerializeField]
    private GameObject _flail;

    [SerializeField]
    private GameObject _flail2;

    #endregion

    #region mw11 witch doctor
    [SerializeField]
    private WitchDoctorComponent _witchDoctor;
    #endregion

    #region mw13 witch body
    [SerializeField]
    private GameObject _body;
    #endregion


    /// <summary>
    /// Static event raised with the monster, the killing object or null, and a DeathType. Death and
    /// FallDeath both check IsDead first, so it fires once per monster.
    /// </summary>
    public static event Action<Monster, GameObject, DeathType> Died;





    public bool IsArmed => AxeWeapon != null || ClubWeapon != null;

    public bool HasHelmet => Helm != null;

    public bool HasShield => Shield != null;

    public bool IsBig => _isBig;

    
    /// <summary>
    /// Caches components and registers the monster in SpawnController.AllMonsters. It tints the
    /// sprite in the volcano world and uses the white particles when blood is off. Flash and
    /// WhiteBloodParticles must be assigned, because they are dereferenced here without checks.
    /// </summary>
    void Start ()
	{
        if (_spriteRenderer == null)
        {
            _spriteRenderer = this.GetComponent<SpriteRenderer>();
        }
        if (GameController.PlayerCharacter.LevelController.GameController.CurWorld == "volcano")
        {
            _spriteRenderer.color = GameController.VolcanoColorStatic;
        }

        SpawnController.AllMonsters.Add(this);

        LcTransform = SpawnController.LcStaticTransform;

        _transform = transform;
		_anim = GetComponent<Animator> ();
		_rigidbody = GetComponent<Rigidbody2D>();
        // Example: a prefab left at (0, 0) gets a center of mass of (0, 0.66), while (0.1, 0) is
        // also replaced because only y is checked.
        if (_centerOfMass.y == 0)
        {
            _centerOfMass = new Vector2(0, 0.66f);
        }
        _rigidbody.centerOfMass = _centerOfMass;

        _flashAnim = Flash.GetComponent<Animator> ();
        _boxCollider = GetComponent<BoxCollider2D>();
        _audioSource = GetComponent<AudioSource>();
        if (GameController.IsNoBlood)
        {
            WhiteBloodParticles.gameObject.SetActive(true);
        }
        // Bosses start 20 units higher and get a downward force of 5000, so they fall into the
        // scene.
        if (IsBoss)
        {
            _transform.position += new Vector3(0,20,0);
            _rigidbody.AddForce(new Vector2(0,-5000));
        }
    }

	/// <summary>
	/// The checks run in this order each step: push countdown, press check, jump and hover,
	/// grounded countdown, detonation, speech cooldown. The cycle runs from Grounded, which sets a
	/// random rest, to Push when the rest expires, then to Jump after PushTime, then through hover
	/// and drop back to Grounded on contact.
	/// </summary>
	void FixedUpdate ()
	{

        if (_toDestroy)
        {
            // In FixedUpdate, Time.deltaTime gives the fixed step. The monster is destroyed after
            // it has stayed off screen for more than 4 s, and becoming visible again resets the
            // flag and the timer.
            _toDestroyTimer += Time.deltaTime;
            if (_toDestroyTimer > 4)
            {
                Destroy(gameObject);
            }
        }

		if (IsJumping) // don't take "if (GameController.isGameStarted)" in account
        {
            // Counts the push animation. When PushTime is reached it stops the animation and
            // launches the jump.
            if (_pushing)
            {
                _curPushTime += Time.deltaTime;
                if (_curPushTime >= PushTime)
                {
                    _pushing = false;
                    _curPushTime = 0;
                    _anim.SetBool("Pushing", false);
                    Jump();
                }
            }

		    if (_isPressing)
		    {
		        // Uses an exact zero comparison. The pressed monster counts as landed once physics
		        // fully stops its vertical motion, and then it rests for a random 0 to
		        // _groundedTimeout seconds.
		        if (_rigidbody.velocity.y == 0)
		        {
		            _isPressing = false;
                    isGrounded = true;
                    _groundedTimer = UnityEngine.Random.Range(0, _groundedTimeout);
                }
		    }

            if (_jumping)
			{

				JumpTime += Time.deltaTime;
			    // Hover starts once the monster is falling after at least 0.3 s of jump. _drop
			    // keeps it from starting twice in one jump, and Jump clears _drop again.
			    if (!_drop && !_hover)
			    {
			        if (_rigidbody.velocity.y < 0 && JumpTime > 0.3f)
			        {
			            _isPressing = false;
			            _hover = true;
			            // Paired with the ×10 below, so gravity returns to its old value. Example:
			            // 1 becomes 0.1 for HoverTimeout seconds, then 1 again.
			            _rigidbody.gravityScale *= 0.1f;
                        MonsterTaunt();
			        }
			    }
			     if (_hover)
				{
					_hoverTimer += Time.deltaTime;
					if (_hoverTimer >= HoverTimeout)
					{
						_hover = false;
						_drop = true;
						_rigidbody.gravityScale *= 10f;
						_hoverTimer = 0;
					}
				}
			    // Adds twice CombatSpeed per second until |vx| reaches |CombatSpeed.x|. Example:
			    // CombatSpeed.x = 3 with a 0.02 s step adds 0.12 per step, about 25 steps. The y
			    // component is added too, but only x is compared.
			    if (_isCombat && GameController.isGameStarted && !IsDead)
			    {
			        if (Math.Abs(_rigidbody.velocity.x) < Math.Abs(CombatSpeed.x))
			        {
			            _rigidbody.velocity += CombatSpeed*2*Time.deltaTime;
			        }
			    }
            }

			if (isGrounded)
			{
				_groundedTimer -= Time.deltaTime;
				// Push clears isGrounded, so this fires once per rest even though it is checked
				// every step.
				if (_groundedTimer <= 0)
				{
					Push ();
				}
			}
			if (_isDetonating && !IsDead)
			{
				_detonateTimer += Time.deltaTime;
				if (_detonateTimer > DetonateTimeout && TnT)
				{
					TnT.Detonate ();
				}
			}


			if (_speechTimer > 0)
			{
				_speechTimer -= Time.deltaTime;
			}

		}
	}

	/// <summary>
	/// Clears the side-hit debounce 0.2 s after it was set.
	/// </summary>
	void Update ()
	{
		if (_isHit)
		{

			HitedTimer += Time.deltaTime;
			if (HitedTimer > 0.2f)
			{
				_isHit = false;
				HitedTimer = 0f;
			}
		}
	}
	/// <summary>
	/// Takes the force for the current SeriesPhase, sets the shield for that phase, then advances
	/// the phase. A dead monster skips the Series part and jumps with the last VertForce, which
	/// GiftDeath relies on.
	/// </summary>
	void Jump ()
	{
		if (Series.Length > 0 && !IsDead) {
			VertForce = Series [SeriesPhase];
			if (Shield)
			{
				if (NonShieldPhase [SeriesPhase]) {
					Shield.SetActive (false);
					ShieldOn = false;
				}
				else
				{
					Shield.SetActive (true);
					ShieldOn = true;
				}
			}


			// The phase wraps around. Example: Series {400, 600, 800} gives forces 400, 600, 800,
			// 400, and so on.
			if (SeriesPhase < Series.Length - 1)
			
				SeriesPhase++;
			else if (SeriesPhase == Series.Length - 1)
				SeriesPhase = 0;
		}
        
		// Clearing _drop lets the next hover trigger during this jump.
		_drop = false;
		_jumping = true;
		isGrounded = false;
		_rigidbody.AddForce (new Vector2 (0, VertForce));
	    if (!Settings.IsSoundsTurnedOff)
	    {
	        _audioSource.PlayOneShot(JumpSound);
        }
    }

	/// <summary>
	/// Clearing isGrounded here stops FixedUpdate from calling Push again on the next step.
	/// </summary>
	void Push()
	{
		isGrounded = false;
		_pushing = true;
		_anim.SetBool("Pushing", true);
	}

	public void Destr() //width destruction
    {
		Destroy (gameObject);
	}

	/// <summary>
	/// Sets IsDead and the animator flags only. It neither raises Died nor drops coins.
	/// </summary>
	public void FrontHit ()
	{
		IsDead = true;
		_anim.SetBool ("Death1", true);
		_anim.SetBool ("Pushing", false);

    }


    /// <summary>
    /// Damage is ignored while disappeared, and ignored while shielded unless it comes from a Bomb.
    /// Otherwise it flashes, shakes the camera, subtracts damage and spawns blood or white
    /// particles. It then either knocks off the helmet or dies.
    /// </summary>
    public override void ReceiveDamage(GameObject source, WeaponType weaponType, float damageAmount, bool blood)
	{
		if (IsDisappeared)
		{
			return;
		}
        

        if (weaponType != WeaponType.Bomb && ShieldOn)
		{
			return;
		}
			
		_flashAnim.Play ("Flash");
		CameraScript.Shake();
		HitPoints -= damageAmount;
		if (!GameController.IsNoBlood && blood && !GameController.PlayerCharacter.IsSanta && !_isSkeleton)
        {
            // The integer Range excludes its upper bound, so this gives 3 to 6, and 6 to 12 blood
            // drops are spawned.
            BloodNum = UnityEngine.Random.Range(3, 7);
            BloodManagerScript.BloodSpawn(BloodNum * 2, _transform.position);
        }
        else
        {
            WhiteBloodParticles.Play();
        }

        

        if (HitPoints > 0)
        {
            // Example: 2 HP hit for 1 leaves 1, so the helmet falls off and is cleared, and the
            // next hit kills.
            if (HitPoints.IsEqual(1) && Helm != null)
            {
                Helm.KnockOff();
                Helm = null;
            }



        }
        else
        {
            Death(source,blood,weaponType);
        }
    }

    /// <summary>
    /// Objects named BossDeath or FallTrigger, and every boss, are sent to FallDeath. Otherwise,
    /// while not dead, it raises Died, strips weapons, shield and helmet, drops coins, and picks
    /// the first matching death presentation. The checks run in order: biter, skeleton, gift, then
    /// character-specific deaths, then the generic ragdoll.
    /// </summary>
    public void Death(GameObject source,bool blood, WeaponType weaponType = WeaponType.None) // death from player attack
    {
		if (source != null)
		{
			if (source.name == "BossDeath" || source.name == "FallTrigger")
			{
				FallDeath(source);
			    return;
			}
		}

		if (IsBoss)
		{
			FallDeath (source);
			return;
		}
        if (!IsDead)
        {
            if (source == null)
            {
                // With no source the type comes from the weapon. An explosion source is reported
                // as TnT with a null source, and a WindmillBlade tag is reported as WindmillSpin.
                Died.SafeInvoke(this, null, weaponType.ToDeathType());
            }
            else 
            {
                if (source.GetComponent<Explosion>() == null)
                {
                    Died.SafeInvoke(this, source, source.CompareTag("WindmillBlade") ? DeathType.WindmillSpin : weaponType.ToDeathType());
                }
                else
                {
                    Died.SafeInvoke(this, null, DeathType.TnT);
                }
            }
            // Called before any branch sets IsDead, because LastCry only shows speech while the
            // monster is alive.
            LastCry();

            if (AxeWeapon)
            {
                AxeWeapon.gameObject.SetActive(false);
            }
            if (ClubWeapon)
            {
                ClubWeapon.gameObject.SetActive(false);
            }
            if (_flail)
            {
                _flail.gameObject.SetActive(false);
            }
            if (_flail2)
            {
                _flail2.gameObject.SetActive(false);
            }
            if (_selfDeathTrigger)
            {
                _selfDeathTrigger.enabled = false;
            }

            DropCoin();

            if (Shield)
            {
                Shield.gameObject.SetActive(false);
            }
            if (Helm)
            {
                Helm.KnockOff();
                Helm = null;
            }

            // A biter monster moves 1 unit back in z and leaves its body to physics, skipping the
            // generic death below.
            if (_biterComponent != null)
            {
                _biterComponent.Death();
                _boxCollider.isTrigger = true;
                IsDead = true;

                if (_rigidbody.isKinematic)
                {
                    _rigidbody.isKinematic = false;
                }
                _transform.position += new Vector3( 0 , 0 , 1);
                return;
            }

            // skeleton 

            if (_isSkeleton)
            {
                SkeletonDeath();
                return;
            }

            // Santa gift death
            if (GameController.PlayerCharacter.Name == "Santa" && _giftBoxSprite != null)
            {
                GiftDeath();
                return;
            }

            if (GameController.PlayerCharacter.Name == "Strawberry" || GameController.PlayerCharacter.Name == "Gladiator" || GameController.PlayerCharacter.Name == "Samurai")
            {
                if (!GameController.IsNoBlood && blood)
                {
                    BlowDeath();
                    return;
                }
            }

		    if (GameController.PlayerCharacter.Name == "Rabbit")
		    {
		        if (!GameController.IsNoBlood && blood)
		        {
		            RabbitDeath();
                    return;
                }
		    }

            if (GameController.PlayerCharacter.Name == "Pac")
            {
                PixelDeath ();
                return;
            }

            // chicken, eagle death
            if (GameController.PlayerCharacter.Name == "Chicken" || GameController.PlayerCharacter.Name == "Eagle")
            {
                BubbleDeath();
                return;
            }

            if (GameController.PlayerCharacter.Name == "Red Dragon")
            {
                AshesDeath();
                return;
            }

            if (GameController.PlayerCharacter.Id == "unicorn_armor")
            {
                UnicornDeath();
                return;
            }

		    if (GameController.PlayerCharacter.Id == "romantik_armor" ||
		        GameController.PlayerCharacter.Id == "prince_armor" ||
		        GameController.PlayerCharacter.Id == "bat_armor" ||
		        GameController.PlayerCharacter.Id == "iron_armor")
		    {
		        RomantikDeath();
		        return;
		    }


            // Generic ragdoll death: the collider becomes a trigger, rotation is unlocked, gravity
            // is set to 3, and the monster is flung with random torque and a forward force.
            if (!GameController.IsNoBlood && blood)
            {
                BloodManagerScript.BloodSpawn(30, _transform.position);
                if (FatalityObj != null)
                {
                    FatalityObj.SetActive(true);
                }
            }
            else
            {
                WhiteBloodParticles.Play();
            }

		    _flashAnim.Play("Flash");
            _boxCollider.isTrigger = true;
            _rigidbody.fixedAngle = false;
            if (_rigidbody.isKinematic)
            {
                _rigidbody.isKinematic = false;
            }
            _rigidbody.gravityScale = 3;
            IsDead = true;
            _anim.SetBool("Pushing", false);
            _rigidbody.velocity = new Vector2(0, 0);
            // With Santa the fling is softer and there is no spin: 0 to 99 horizontally against
            // 200 to 399 plus ±700 torque otherwise.
            if (!GameController.PlayerCharacter.IsSanta)
            {
                var curTorque = UnityEngine.Random.Range(-700, 700);
                _rigidbody.AddTorque(curTorque);

                var curForce = UnityEngine.Random.Range(200, 400);
                _rigidbody.AddForce(new Vector2(curForce, 200));
            }
            else
            {
                var curForce = UnityEngine.Random.Range(0, 100);
                _rigidbody.AddForce(new Vector2(curForce, 200));
            }
            
            
            
		    

        }
    }

    /// <summary>
    /// The monster stays in play as a gift box on layer 12. Because IsJumping is still true, it
    /// keeps hopping through Jump. Its rest now lasts up to 2 s and its force is halved, and z is
    /// reset to 0.
    /// </summary>
    private void GiftDeath()
    {
		WhiteBloodParticles.gameObject.SetActive(true);
        WhiteBloodParticles.Play();
		_flashAnim.Play ("Flash");
		_spriteRenderer.sprite = _giftBoxSprite;
		_rigidbody.velocity = new Vector2 (0, 0);
		_rigidbody.AddForce(new Vector2(0, 500));
		gameObject.layer = 12;
		IsDead = true;
		_groundedTimeout = 2f;
		VertForce *= 0.5f;
		transform.position = _vector3x * _transform.position.x + _vector3y * _transform.position.y;
	}

    /// <summary>
    /// This and the following deaths share one pattern. Each marks the monster dead and
    /// disappeared, disables the collider and animator, hides the sprite, and freezes the body as
    /// kinematic. They differ only in the effect spawned and the blood amount.
    /// </summary>
    private void BlowDeath()
    {
        IsDead = true;
        _boxCollider.isTrigger = true;
        BloodManagerScript.BloodSpawn(30, _transform.position);
        ParticlesManager.Instance.BloodCubes(15);
        _rigidbody.isKinematic = true;
        _rigidbody.velocity *= 0;
        _boxCollider.enabled = false;
        _anim.enabled = false;
        _spriteRenderer.enabled = false;
        IsDisappeared = true;
        Mouth.SetActive(false);
    }

    /// <summary>
    /// Also hides the separate _body object, when one is assigned, along with the sprite.
    /// </summary>
    private void SkeletonDeath()
    {
        IsDead = true;
        _boxCollider.isTrigger = true;
        ParticlesManager.Instance.WhiteBlocks(_transform.position, 15);
        _rigidbody.isKinematic = true;
        _rigidbody.velocity *= 0;
        _boxCollider.enabled = false;
        _anim.enabled = false;
        _spriteRenderer.enabled = false;
        if (_body)
        {
            _body.gameObject.SetActive(false);
        }
        IsDisappeared = true;
        Mouth.SetActive(false);
	}

    /// <summary>
    /// Spawns 4 rabbit objects instead of blood.
    /// </summary>
    private void RabbitDeath()
    {
        IsDead = true;
        _boxCollider.isTrigger = true;
        
        RabbitPullScript.Spawn(4, _transform.position);
        
        _anim.enabled = false;
        _spriteRenderer.enabled = false;
        _rigidbody.isKinematic = true;
        _rigidbody.velocity *= 0;
        _boxCollider.enabled = false;
        IsDisappeared = true;
        Mouth.SetActive(false);
    }

	private void PixelDeath ()
	{
	    WhiteBloodParticles.gameObject.SetActive(true);
	    WhiteBloodParticles.Play();
	    IsDead = true;
	    _boxCollider.isTrigger = true;
	    _anim.enabled = false;
	    _spriteRenderer.enabled = false;
	    _rigidbody.isKinematic = true;
	    _rigidbody.velocity *= 0;
	    _boxCollider.enabled = false;
	    IsDisappeared = true;
	    BloodManagerScript.BloodSpawn(20, _transform.position);
        Mouth.SetActive(false);
    }

    private void BubbleDeath()
    {

        WhiteBloodParticles.gameObject.SetActive(true);

        WhiteBloodParticles.Play();
        IsDead = true;
        _boxCollider.isTrigger = true;
        _anim.enabled = false;
        _spriteRenderer.enabled = false;
        _rigidbody.isKinematic = true;
        _rigidbody.velocity *= 0;
        _boxCollider.enabled = false;
        IsDisappeared = true;
        BloodManagerScript.BloodSpawn(20, _transform.position);
        Mouth.SetActive(false);
    }

    private void UnicornDeath()
    {
        IsDead = true;
        _boxCollider.isTrigger = true;
        _anim.enabled = false;
        _spriteRenderer.enabled = false;
        _rigidbody.isKinematic = true;
        _rigidbody.velocity *= 0;
        _boxCollider.enabled = false;
        IsDisappeared = true;
        BloodManagerScript.BloodSpawn(50, _transform.position);
        Mouth.SetActive(false);
    }
    private void RomantikDeath()
    {
        IsDead = true;
        _boxCollider.isTrigger = true;
        _anim.enabled = false;
        _spriteRenderer.enabled = false;
        _rigidbody.isKinematic = true;
        _rigidbody.velocity *= 0;
        _boxCollider.enabled = false;
        IsDisappeared = true;
        BloodManagerScript.BloodSpawn(50, _transform.position);
        Mouth.SetActive(false);
    }

    private void AshesDeath()
    {
        IsDead = true;
        _boxCollider.isTrigger = true;
        _anim.enabled = false;
        _spriteRenderer.enabled = false;
        _rigidbody.isKinematic = true;
        _rigidbody.velocity *= 0;
        _boxCollider.enabled = false;
        IsDisappeared = true;
        BloodManagerScript.BloodSpawn(40, _transform.position);
        Mouth.SetActive(false);
    }

    /// <summary>
    /// Death from falling: unlike Death it keeps the body visible and lets it fall at gravity 3.
    /// Flails lose their collider, or are hidden when they have none. A boss instead opens its
    /// eyes, is pushed up by 1000 and is destroyed 3 s later. Died is raised as Abyss.
    /// </summary>
    public void FallDeath(GameObject source) //death from abyss
    {
		if (!IsDead)
		{
		    LastCry();
            DropCoin();
            if (Shield)
            {
                Shield.gameObject.SetActive(false);
            }

            if (_flail)
            {
                if (_flail.GetComponent<BoxCollider2D>())
                {
                    _flail.GetComponent<BoxCollider2D>().enabled = false;
                }
                else
                {
                    _flail.gameObject.SetActive(false);                      
                }
            }
            if (_flail2)
            {
                if (_flail2.GetComponent<BoxCollider2D>())
                {
                    _flail2.GetComponent<BoxCollider2D>().enabled = false;                    
                }
                else
                {
                    _flail2.gameObject.SetActive(false);
                }
            }
            if (_selfDeathTrigger)
            {
                _selfDeathTrigger.gameObject.SetActive(false);
            }
            _rigidbody.gravityScale = 3;
            IsDead = true;
            if (!IsBoss)
            {
                _rigidbody.fixedAngle = false;
                var curTorque = UnityEngine.Random.Range(0, 200);
                _rigidbody.AddTorque(curTorque);
            }
            else
            {
                WhideOpeneyes();
                _rigidbody.velocity *= 0;
                _rigidbody.AddForce(new Vector2(0,1000));
            }
			_boxCollider.isTrigger = true;

            WhiteBloodParticles.Play();

            Died.SafeInvoke(this, source, DeathType.Abyss);

        }
    }

	/// <summary>
	/// The integer Range excludes its upper bound, so this drops 0 to Coins inclusive. Example:
	/// Coins = 3 gives 0, 1, 2 or 3.
	/// </summary>
	void DropCoin() //scoretokens drop
    {
		int dropSum = UnityEngine.Random.Range (0, Coins + 1);
		CoinPullScript.CoinSpawn(dropSum, _transform.position);
	}

	void WhideOpeneyes()
    {
        WhideEyes.gameObject.SetActive(true);
        Destroy(this.gameObject, 3);
    }

	/// <summary>
	/// Each contact is classified by its normal. Positive x with zero y counts as a side hit, zero
	/// x with positive y as a contact from above. Objects on layer 16 are expected to carry a
	/// CharacterController.
	/// </summary>
	void OnCollisionEnter2D (Collision2D Coll)
	{
	    if (!IsDead)
	    {
            foreach (var cont in Coll.contacts)
	        {
	            if (cont.normal.x > 0)
	            {
	                // normal.y == 0 is Side Hit
	                if (cont.normal.y == 0)
	                {
	                    if (Coll.gameObject.layer == 16)
	                    {
	                        var curCharWeapon = Coll.gameObject.GetComponent<CharacterController>().GetActiveWeapon();

	                        if (!_isHit)
	                        {
	                            // Attack runs before the HitPoints check, so the check sees the
	                            // result of this attack. The player is bumped back when the
	                            // monster survives or the weapon is the Hammer.
	                            Coll.gameObject.GetComponent<CharacterController>().Attack(this);
	                            _isHit = true;
	                            if (HitPoints > 0 || (curCharWeapon.Type == WeaponType.Hammer))
	                            {
	                                GameController.PlayerCharacter.Bump();
	                            }
	                        }
	                    }
	                }
	            }
	            else if (cont.normal.x == 0)
	            {
	                // above hit
	                if (cont.normal.y > 0)
	                {

	                    // Up Hit
	                    if (Coll.gameObject.layer == 16)
	                    {
	                        // Fires once per press: the monster is driven down with 600 and mocks
	                        // the player if the player is alive. _isPressing is cleared in
	                        // FixedUpdate when vertical motion stops.
	                        if (!_isPressing)
	                        {
	                            _isPressing = true;
	                            _rigidbody.AddForce(new Vector2(0,-600f));
	                            if (!GameController.PlayerCharacter.IsDead)
	                            {
	                                KillerMockery();
	                            }
                                GameController.PlayerCharacter.AboveHit();
	                        }

	                        
	                    }

	                    // Ground Hit
                        if (JumpTime > 0.2f)
                        {
                            Grounded();
                        }

	                }
	            }
	        }
	    }
		
	}

    /// <summary>
    /// Ends the jump and starts a random rest. OnCollisionStay2D calls this every step, so the
    /// witch doctor summons only on the step the monster changes from airborne to grounded.
    /// </summary>
    private void Grounded()
    {
        if (_witchDoctor && !isGrounded)
        {
            _witchDoctor.Summon(0);
        }
        JumpTime = 0;
        _drop = false;
        isGrounded = true;
        _jumping = false;
        _groundedTimer = UnityEngine.Random.Range(0, _groundedTimeout);

    }

    /// <summary>
    /// Keeps re-grounding while contact from above persists, once the jump is older than 0.2 s.
    /// </summary>
    void OnCollisionStay2D(Collision2D Coll)
	{
	    if (JumpTime > 0.2f)
	    {
            foreach (var cont in Coll.contacts)
	        {
	            if (cont.normal.y > 0)
	            {
	                Grounded();
	            }
	        }
	    }
	}

	/// <summary>
	/// Layer 28 kills with no source. Layer 26 or the BossDeath tag pass the trigger object, so
	/// Death can route by name. Layer 15 kills unless it is the monster's own trigger, and BossStop
	/// reverses combat direction.
	/// </summary>
	void OnTriggerEnter2D (Collider2D myTrigger)
	{
	    if (myTrigger.gameObject.layer == 28)
	    {
	        Death(null,true);
	    }
        else if(myTrigger.gameObject.layer == 26 || myTrigger.gameObject.CompareTag("BossDeath") )
        {
            Death(myTrigger.gameObject, true);
        }
        else if (myTrigger.gameObject.layer == 15)
	    {
	        if (_selfDeathTrigger != null)
	        {
	            if (myTrigger != _selfDeathTrigger)
	            {
                    Death(myTrigger.gameObject, true);
	            }
	            // else - collided with owning trigger zone
	        }
	        else
	        {
                Death(myTrigger.gameObject, true);
            }

	        
	    }
		
	    else if (myTrigger.gameObject.CompareTag("BossStop"))
	    {
            // Only a positive speed is flipped, so repeated BossStop contacts leave it moving in
            // the negative direction.
            if (CombatSpeed.x > 0)
            {
                CombatSpeed *= -1f;
            }
	        
	    }
	}
	/// <summary>
	/// Starts the countdown that FixedUpdate checks against DetonateTimeout.
	/// </summary>
	public void Detonate ()
	{
		_isDetonating = true;
		_flashAnim.Play ("TriggeredFlashing");
    }

    public void Combat()
    {
        _isCombat = true;
    }
    /// <summary>
    /// Speaks only off cooldown, and only within 2 units behind to 6 units ahead of LcTransform.
    /// Example: with LcTransform at x = 10, a monster at 14 speaks and one at 17 does not.
    /// </summary>
    public void Mockery()
    {
        if (_speechTimer <= 0 && Mouth)
        {
            if (_transform.position.x - LcTransform.position.x < 6)
            {
                if (transform.position.x - LcTransform.position.x > -2)
                {
                string symphrase = SpeechControllerScript.MonsterMockery();
                if (!IsDead && symphrase != null)

                {
                    if (NewDialog)
                    {
                        Destroy(NewDialog.gameObject);
                    }
                    NewDialog = Instantiate(Dialog, Mouth.gameObject.transform.position, Quaternion.identity);
                    NewDialog.TextLocalizator.SetLocalizationKey(symphrase);
                    NewDialog.Prnt = Mouth.gameObject.transform;
                    _speechTimer = _speechTimeout;
                   
                    
                } } } }
    }

        /// <summary>
        /// Ignores the cooldown and shows a bubble 1.3 times larger, then starts the cooldown.
        /// </summary>
        public void KillerMockery()
        {
            string symphrase = SpeechControllerScript.KillerMockery();
            if (!IsDead && symphrase != null && Mouth)

            {
                if (NewDialog != null)
                {
                    Destroy(NewDialog.gameObject);
                }

                NewDialog = Instantiate(Dialog, Mouth.gameObject.transform.position, Quaternion.identity);
                NewDialog.TextLocalizator.SetLocalizationKey(symphrase);
                NewDialog.Prnt = Mouth.gameObject.transform;
                NewDialog.transform.localScale *= 1.3f;


                _speechTimer = _speechTimeout;
            }


        }

        /// <summary>
        /// Called when hover starts. It speaks only while the monster is less than 5 units ahead of
        /// LcTransform and never behind it.
        /// </summary>
        public void MonsterTaunt()
    {
        if (LcTransform && _speechTimer <= 0 && Mouth)
        {
            if (_transform.position.x - LcTransform.position.x < 5)
            {
                if (transform.position.x > LcTransform.position.x)
                {
                    string symphrase = SpeechControllerScript.MonsterTaunt ();
                    if (!IsDead && symphrase != null)

				    {
                        if (NewDialog != null)
                        {
                            Destroy(NewDialog.gameObject);
                        }

                        NewDialog = Instantiate (Dialog, Mouth.gameObject.transform.position, Quaternion.identity);
                        NewDialog.TextLocalizator.SetLocalizationKey(symphrase);
                        NewDialog.Prnt = Mouth.gameObject.transform;
					    _speechTimer = _speechTimeout;
                    } 
                } 
            }
        }
    }

    /// <summary>
    /// Plays a random death sound unless sounds are off. It shows a speech bubble with 1 chance in
    /// 10 (Range 0 to 9 equal to 1) and does not start the cooldown.
    /// </summary>
    void LastCry()
    {
        if (!Settings.IsSoundsTurnedOff)
        {
            _audioSource.PlayOneShot(SpeechControllerScript.OrkLastCriesStatic[UnityEngine.Random.Range(0, SpeechControllerScript.OrkLastCriesStatic.Count)]);
        }
        if (LcTransform && UnityEngine.Random.Range(0,10) ==1 && _speechTimer <= 0 && Mouth)
        {
            string symphrase = SpeechControllerScript.MonsterLastCry();
            if (!IsDead && symphrase != null)
            {
                if (NewDialog != null)
                {
                    Destroy(NewDialog.gameObject);
                }

                NewDialog = Instantiate (Dialog, Mouth.gameObject.transform.position, Quaternion.identity);
                NewDialog.TextLocalizator.SetLocalizationKey(symphrase);
                NewDialog.Prnt = Mouth.gameObject.transform;
            }


        }
        
    }

    #region visibility

    /// <summary>
    /// Unity renderer callbacks. The public BecameVisible and BecameInvisible below let other code
    /// drive the same state.
    /// </summary>
    void OnBecameVisible()
    {

        _isVisible = true;
        _toDestroy = false;
        _toDestroyTimer = 0;
    }

    void OnBecameInvisible()
    {
        
        _isVisible = false;
        _toDestroy = true;
    }
    public void BecameVisible()
    {

        _isVisible = true;
        _toDestroy = false;
        _toDestroyTimer = 0;
    }

    public void BecameInvisible()
    {

        _isVisible = false;
        _toDestroy = true;
    }
    #endregion

    #region Sheep

    /// <summary>
    /// One-shot: it swaps in the sheep sprite, plays effects and sound, and adds
    /// MageTransformationScript.
    /// </summary>
    public void TurnToSheep()
    {
        if (_isSheep || SheepSprite == null)
        {
            return;
        }
        if (SheepSprite != null)
        {
            _spriteRenderer.sprite = SheepSprite;
        }
        else
        {
            return;
        }
        _flashAnim.Play("Flash");

        WhiteBloodParticles.gameObject.SetActive(true);

        WhiteBloodParticles.Play();

        if (!Settings.IsSoundsTurnedOff)
        {
            _audioSource.PlayOneShot(SheepSound);
        }
        _isSheep = true;
        gameObject.AddComponent<MageTransformationScript>();
    }

    #endregion
    /// <summary>
    /// Destroys the monster at once when its sprite is off screen. Otherwise it arms the timer in
    /// FixedUpdate, which destroys it after 4 s unless OnBecameVisible clears the flag first.
    /// </summary>
    public void ToDestroy()
    {
        if (!_spriteRenderer.isVisible)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _toDestroy = true;
        }

    }


}
