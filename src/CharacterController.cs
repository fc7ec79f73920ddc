/*
 * Drives the player hero: touch input from InputManager starts dashes, and holding a touch
 * channels a scroll spell. FixedUpdate runs one movement state at a time, in priority order:
 * scroll cast, dive, power bump, bump, dash, vertical dash, then grounded pushing, walking and
 * jumping. Collision callbacks detect landing, wall sliding and dive kills, and triggers or hits
 * lead to one of three death paths. Each death path calls GameOver, which offers a single revive
 * through GameController. Revive repositions the hero and gives timed invulnerability. A weapons
 * instance is created in Start, and the hero's dash and bump endings fire some weapon types.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.DailyQuests;
using Assets.Scripts.Extentions;
using Assets.Scripts.Game;
using Assets.Scripts.Player.Spells;
using Assets.Scripts.Player.Weapons;
using Assets.Scripts.Player.Weapons.Axes;
using Assets.Scripts.Player.Weapons.Bombs;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Weapons;
using Assets.Scripts.Units;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Movement state is held in boolean flags such as IsDashing, _bumping, _powerBumping,
/// _vertDashing, _dive, _pushing and _jumping, rather than in a single enum. Any method that starts
/// one state is responsible for clearing the others it conflicts with.
/// </summary>
public class CharacterController : Unit
{
    public event Action<CharacterController> Jumped;
    public event Action<CharacterController, Monster> PerformedAttack;
    public static event Action<CharacterController> Revived;
    public static event Action<CharacterController> Dashed;
    public event Action OnDash;
    public event Action OnDashEnds;
    public event Action OnBumpEnds;
	public static event Action<CharacterController> Died;

	public Transform CharacterControllerTransform;
	public float MovingSpeed = 4f;
	/// <summary>
	/// Horizontal speed written into the rigidbody on each physics step while _moving is set and no
	/// push is in progress.
	/// </summary>
	private float _curMovingSpeed = 2f;
	public LevelController LevelController;
	public string Name;
	public string Id;
	public float VertForce;
	/// <summary>
	/// Vertical velocity captured when a dash starts. It is restored when a dash, a bump or a
	/// button-started scroll cast ends, so the hero keeps falling or rising as before.
	/// </summary>
	public float PrevVertSpeed;
	[SerializeField]
	private float _jumpTime;
	/// <summary>
	/// DashSpeed is the live dash speed and changes every physics step. Speed is the value it
	/// starts from. DashAccelTime and DashCruiseTime are both measured from the start of the dash,
	/// not as separate durations.
	/// </summary>
	public float DashTime;
	private float _curDashTime;
	public float DashSpeed;
	public float DashAccelTime;
	public float DashCruiseTime;
	public float DashDecelTime;
	public float DashFreaseTime;
	public float Speed;
	public float DashAcceleration;
	public float CruiseSpeed;
	public float DashDeceleration;
	/// <summary>
	/// Counts the dashes made since the last jump. Once it passes 15, every further dash sets a
	/// short cooldown.
	/// </summary>
	private float _dashSeriesCount;
	private float _dashCooldown;
	private float _curBumpTime;
	public float BumpTime;
	public float BumpSpeed;
	[SerializeField]
	private bool _isGrounded;
	public bool _jumping;
	public bool IsDashing;
	public bool _bumping;
	private bool _powerBumping;
	private bool _moving;
	public bool _pushing;
	public float PushTime;
	private float _curPushTime;
	private Animator _anim;
	public bool IsDead;
	public float StartX;
	public float Dist;
	private float _swipeTimeout;
	[SerializeField]
	private List<AudioClip> _jumpSounds;
	public AudioClip LandSound;
	[SerializeField]
	private List<AudioClip> _dashSounds;
	public AudioClip HitSound;
	private bool playAudio;
	public float HitPoints;
	public float CurHitPoints;
	private Rigidbody2D _rigidbody;
	private Vector2 _bumpVectorSpeed;
	private Vector2 _minBumpSpeed;
	public ParticleSystem Dust;
	private bool _nextDash;
	private AudioSource _audioSource;
	public DialogScript Dialog;
	public HeroSparksScript Sparks;
	public GameObject Mouth;
	private float _speechTimer;
	public ConfttiScript Confetti;
	public IronSteamScript IronSteam;
	public bool IsGlobalConfetti;
	private string[] PainSpeeches = new string[]
	{
		"Ouch!",
		"NOT MY\nDAY!",
		"I HATE\nORKS!",
		"NOOO!",
		":(((",
		"AAAA!!",
		"OOOPS!"
	};
	private float _speechTimeout = 0.5f;
	[SerializeField]
	private GameObject _flash;
	private Animator _flashAnim;
	public ParticleSystem WhiteParticles;
	public ParticleSystem Dust2;
	public bool _wallSlide;
	public bool _vertDashing;
	/// <summary>
	/// Created by SlowMo on death and destroyed by Revive.
	/// </summary>
	private GameObject BigEyes;
	public float PlayerHeight;
	private Vector2 _dashVelocityVector = new Vector2(1f, 0f);
	public NestboxBirdScript NestBoxBird;
	public ChampionsCartScript Cart;
	public SoldierEffectScript Soldier;
	public DarkKnightEffect DarkKnight;
	public bool Cat;
	public bool BlackCat;
	public bool Rabbit;
	[SerializeField]
	private Sprite _previewSprite;
	/// <summary>
	/// Falls back to the SpriteRenderer's current sprite when none is assigned, and caches that
	/// sprite in the field on first read.
	/// </summary>
	public Sprite PreviewSprite
	{
		get
		{
			return _previewSprite ? _previewSprite : (_previewSprite = GetComponent<SpriteRenderer>().sprite);
		}
	}
	public bool IsSanta;
	[SerializeField]
	private TrailRenderer _shortTrail;
	public bool StopShooting;
	private bool _isTouching;
	private float _touchingTime;
	private bool _dive;
	private Transform _cachedTransform;
	[SerializeField]
	private Assets.Scripts.Player.Weapons.WeaponsController _weaponsPrefab;
	private Assets.Scripts.Player.Weapons.WeaponsController _weapons;
	public Transform CachedTransform
	{
		get { return _cachedTransform; }
	}

	/// <summary>
	/// Before Start creates the weapons instance, the types are read from the prefab instead.
	/// </summary>
	public IEnumerable<WeaponType> AvailableWeaponTypes
	{
		get { return _weapons == null ? _weaponsPrefab.AvailableWeaponTypes : _weapons.AvailableWeaponTypes; }
	}
	/// <summary>
	/// True while a scroll cast is being channelled. During that time FixedUpdate freezes the hero
	/// and skips all other movement.
	/// </summary>
	private bool _isScrollCast;
	/// <summary>
	/// Grows only while casting. OnTouchEnded compares it with the scroll's CastTimeout to decide
	/// between using the scroll and breaking the cast.
	/// </summary>
	private float _scrollCastTimer;
	[SerializeField]
	private Scroll _scroll;
	[SerializeField]
	private List<Scroll> _passiveSpells;
	private bool _dragonBreath;
	private bool _isBreakThrough;
	/// <summary>
	/// Set when a cast is started from the scroll button through CastSCroll. While it is set, new
	/// touches are ignored and releasing a touch does not break the cast.
	/// </summary>
	private bool _isScrollButtonPressed;
	private float _touchTimer;
	private float _dashTimer;
	[SerializeField]
	private bool _isCollisionStay;
	[SerializeField]
	private ParticleSystem _particalTrail;
	[SerializeField]
	private int _trailParticlesCount;
	[SerializeField]
	private GameObject _reviveLight;
	[SerializeField]
	private bool _invulnerability;
	[SerializeField]
	private GameObject Invulnerability;
	/// <summary>
	/// Once the hero has been revived, the next GameOver ends the game instead of offering another
	/// revive.
	/// </summary>
	[SerializeField]
	private bool _isRevived;
	private HeroSparksScript _newSparks;
	public List<FlyingFollower> FlyingFollowers;

	private void Awake()
	{
		// Caches the transform in Awake so that CachedTransform is usable before Start runs.
		_cachedTransform = GetComponent<Transform>();
	}

	private void Start()
	{
		CurHitPoints = HitPoints;
		StartX = transform.position.x;
		CharacterControllerTransform = transform;
		_anim = GetComponent<Animator>();
		_bumpVectorSpeed = new Vector2(BumpSpeed, 0f);
		_rigidbody = GetComponent<Rigidbody2D>();
		_minBumpSpeed = new Vector2(-22f, 0f);
		_audioSource = GetComponent<AudioSource>();
		// These static subscriptions are removed in OnDestroy. Without that removal, the events
		// would keep calling into a destroyed hero.
		InputManager.TouchReceived += OnTouchReceived;
	    InputManager.TouchEnded += OnTouchEnded;

        if (_flash) 
		{
			_flashAnim = _flash.GetComponent<Animator>();
		}
		// Each hero gets its own weapons instance built from the prefab. Its Active weapon is
		// consulted when bumps and dashes end.
		_weapons = Instantiate(_weaponsPrefab);
		_weapons.Initialize(this);
		WeaponPalette.Initialize(_weapons);
		Monster.Died += MonsterOnDied;
		ChestScript.Opened += ChestScriptOnOpened;
		_jumpSounds = UiAudioManager.Instance.GetHeroJumpSounds();
		_dashSounds = UiAudioManager.Instance.GetHeroDashSounds();

	    // If a spell was chosen in the tower, its scroll is spawned as a child of the hero. A
	    // passive spell goes to the passive list, and any other spell becomes the active scroll.
	    if (GameData.Tower.SelectedSpellType.Value.HasValue)
	    {
	        var spellData = SpellsData.GetElementBySpellType(GameData.Tower.SelectedSpellType.Value.Value);
	        if (spellData == null)
	        {
	            Debug.LogError("Unable to get SpellData for: " + GameData.Tower.SelectedSpellType.Value.Value);
	            return;
	        }

            var scroll = Instantiate(spellData.Value.Scroll, CharacterControllerTransform.position, Quaternion.identity);
            scroll.gameObject.transform.parent = CharacterControllerTransform;

	        scroll.Initialize(this);
            if (spellData.Value.IsPassive)
            {
                _passiveSpells.Add(scroll);
            }
            else
            {
                _scroll = scroll;
            }
        }
	}

	private void OnDestroy()
	{
        InputManager.TouchReceived -= OnTouchReceived;
	    InputManager.TouchEnded -= OnTouchEnded;
        Monster.Died -= MonsterOnDied;
        ChestScript.Opened -= ChestScriptOnOpened;
	}

	/// <summary>
	/// On level 0 the hero is placed at a fixed point. On any other level it is placed 0.7 units
	/// left of the tower peak's connection.
	/// </summary>
	public void ResetPosition()
	{
		if (GameData.Tower.CurrentLevel.Value == 0)
		{
			CachedTransform.position = new Vector3(-2.55f, -3, -0.1f);
			return;
		}
		var youDiedPosition = GameController.Instance.HeroTower.TowerPeak.Connection.transform.position;
		CachedTransform.position = new Vector3(youDiedPosition.x - 0.7f, youDiedPosition.y, -0.1f);
	}

    /// <summary>
    /// Only bomb damage coming from an object on layer 27 has an effect, and it is lethal. All
    /// other damage is ignored.
    /// </summary>
    public override void ReceiveDamage(GameObject source, WeaponType weaponType, float damageAmount, bool blood)
    {
        if (weaponType == WeaponType.Bomb && source.layer == 27)
        {
            DeathAhead();
        }
    }

    /// <summary>
    /// Monster.Died is static and fires for every monster, so the handler reacts only to kills made
    /// by this hero.
    /// </summary>
    private void MonsterOnDied(Monster monster, GameObject killer, DeathType deathType)
    {
        if (killer == gameObject)
        {
            if (Cart) { Cart.GenerateCup(); }
            if (Soldier) { Soldier.Kill(); }
            if (DarkKnight) { DarkKnight.Kill(); }
        }
    }

    /// <summary>
    /// Opening a chest gives, and then improves, the weapon matching the acquired object. Objects
    /// that map to WeaponType.None are ignored.
    /// </summary>
    private void ChestScriptOnOpened(ChestScript chestScript, CharacterController characterController, AcquirableObjectType acquirableObjectType)
    {
        if (characterController != this)
        {
            return;
        }

        var weaponType = acquirableObjectType.ToWeaponType();
        if (weaponType == WeaponType.None)
        {
            return;
        }

        _weapons.TakeWeapon(weaponType);
        _weapons.ImproveWeapon(weaponType);
        GameController.Instance.UIController.FindingAppear(weaponType);
    }

    private void OnTouchReceived(GameObject[] touchedObjects)
    {
        if (IsDead || !GameController.isGameStarted)
        {
            return;
        }

        // A touch that landed on any object is not treated as a dash command.
        if (touchedObjects.Length > 0)
        {
            return;
        }

        if (_isScrollButtonPressed)
        {
            return;
        }
        
        _isTouching = true;
        _touchTimer = 0;

        // A touch made during a dash or a cooldown is queued. It is replayed when the dash ends or
        // the cooldown runs out.
        if (IsDashing || (_dashCooldown > 0))
        {
            _nextDash = true;
        }
        else
        {
            Dash();
        }
    }

    /// <summary>
    /// Releasing a touch uses the scroll once the cast has been held for CastTimeout. An earlier
    /// release breaks the cast. For example, with CastTimeout 0.5, the cast starts after 0.2 s of
    /// holding; releasing at 0.6 s total leaves the cast timer at about 0.4 s, so the cast is
    /// broken.
    /// </summary>
    private void OnTouchEnded()
    {
        _isTouching = false;

        if (IsDead || !GameController.isGameStarted)
        {
            return;
        }

        if ((_scroll) && (_scrollCastTimer >= _scroll.CastTimeout) && _scroll.IsReady)
        {
            _scrollCastTimer = 0;
            _isScrollCast = false;
            _isScrollButtonPressed = false;

            UseScroll();
        }
        else if (_isScrollCast && !_isScrollButtonPressed)
        {
            _scroll.BreakCast();
            _isScrollCast = false;
            _scrollCastTimer = 0;
        }
    }
    /// <summary>
    /// Frame-rate timers. _dashTimer only accumulates while dashing and is never reset in this
    /// class.
    /// </summary>
    private void Update()
	{
		if (_speechTimer > 0)
		{
			_speechTimer -= Time.deltaTime;
		}

		if (IsDashing)
		{
			_dashTimer += Time.deltaTime;
		}
	}

	/// <summary>
	/// The order of the checks sets the priority of states. Each branch either returns or sits in
	/// an else chain, so at most one movement state drives the velocity on each step.
	/// </summary>
	private void FixedUpdate()
	{
		if (IsDead)
		{
			return;
		}

		if (_isTouching)
		{
			// Inside FixedUpdate, Unity returns the fixed step for Time.deltaTime. Holding a touch
			// for more than 0.2 s therefore starts a scroll cast, provided the scroll is ready.
			_touchTimer += Time.deltaTime;

			if ((_touchTimer > 0.2f) && (!_isScrollCast) && (_scroll) && _scroll.IsReady)
			{
				_isScrollCast = true;
				_scroll.Cast();
			}
		}

		if (_isScrollCast)
		{
			_scrollCastTimer += Time.fixedDeltaTime;
			// The velocity is zeroed on every step, so the hero hangs in place while channelling.
			_rigidbody.velocity *= 0;

			return;
		}

		if (_dive)
		{
			// The dive speeds up downward at half the dash deceleration rate until Ground or a
			// dive kill ends it.
			DashSpeed += DashDeceleration * 0.5f * Time.fixedDeltaTime;
			_rigidbody.velocity = new Vector2(0f, -DashSpeed);
			return;
		}

		if (_powerBumping)
		{
			_curBumpTime += Time.fixedDeltaTime;
			// Triple bump velocity. PowerBump starts the timer at 0.07 s, so a power bump is that
			// much shorter than a normal bump.
			_rigidbody.velocity = _bumpVectorSpeed * 3;

			if (_curBumpTime >= BumpTime)
			{
				_powerBumping = false;
				_curBumpTime = 0f;
				_rigidbody.velocity = new Vector2(0, PrevVertSpeed);

				// Knives, rockets and shurikens fire as the bump ends, and the vertical speed
				// saved before the dash is restored.
				if (_weapons.Active is Knives || _weapons.Active is Rockets || _weapons.Active is ShurikensWeapon)
				{
					_weapons.Active.Use();
				}

				if (_isBreakThrough)
				{
					_scroll.Interrupt();
					_isBreakThrough = false;   
				}

				OnBumpEnds.SafeInvoke();
			}

			return;
		}

		if (_bumping)
		{
			_curBumpTime += Time.fixedDeltaTime;
			_rigidbody.velocity = _bumpVectorSpeed;

			// The bump speed is clamped so that it never pushes the hero left faster than 22 units
			// per second.
			if (_rigidbody.velocity.x < -22f)
			{

				_rigidbody.velocity = _minBumpSpeed;
			}

			if (_curBumpTime >= BumpTime)
			{
				_bumping = false;
				_curBumpTime = 0f;
				_rigidbody.velocity = new Vector2(0, PrevVertSpeed);

                if (_weapons.Active is Knives || _weapons.Active is Rockets || _weapons.Active is ShurikensWeapon)
                {
                    _weapons.Active.Use();
                }

                if (_isBreakThrough)
				{
					_scroll.Interrupt();
					_isBreakThrough = false;   
				}

                OnBumpEnds.SafeInvoke();
            }
		} else
			if (IsDashing)
			{
				_curDashTime += Time.fixedDeltaTime;

				// Dash profile: the speed rises before DashAccelTime, holds steady up to
				// DashCruiseTime, and falls after it. For example, with DashAccelTime 0.1 and
				// DashCruiseTime 0.3, the hero accelerates for 0.1 s, cruises for 0.2 s, then
				// decelerates until the speed reaches zero.
				if (_curDashTime < DashAccelTime)
				{
					DashSpeed += DashAcceleration * Time.fixedDeltaTime;
				}
				else if (_curDashTime >= DashCruiseTime) 
				{
					if (_curDashTime > DashCruiseTime) 
					{
						DashSpeed -= DashDeceleration * Time.fixedDeltaTime;   
					}
				}

				_rigidbody.velocity = _dashVelocityVector * DashSpeed;

				// The dash ends only when the speed reaches zero, not after a fixed time. The end
				// step restores vertical speed, fires some weapons, records the distance travelled
				// and starts any queued dash that has no cooldown.
				if (DashSpeed <= 0f)
				{
					IsDashing = false;
					_curDashTime = 0f;
					_rigidbody.velocity = new Vector2(0f, PrevVertSpeed);
					DashSpeed = 0f;

                    if (_weapons.Active is Knives || _weapons.Active is Axe || _weapons.Active is ThrowingSpears || _weapons.Active is Rockets || _weapons.Active is ShurikensWeapon)
                    {
                        _weapons.Active.Use();
                    }

					if (_isBreakThrough)
					{
						_scroll.Interrupt();
						_isBreakThrough = false;
					}

					Dist = CharacterControllerTransform.position.x - StartX;

					if (_nextDash && (_dashCooldown <= 0))
					{
						Dash();
						_nextDash = false;
					}
				}
			} else
				if (_vertDashing)
				{
					// A vertical dash follows the same timing as a horizontal one, at half the
					// acceleration. When it ends, the hero is left with an upward speed of 10.
					_curDashTime += Time.fixedDeltaTime;

					if (_curDashTime < DashAccelTime)
					{
						DashSpeed += DashAcceleration * 0.5f * Time.fixedDeltaTime;
					} else if (_curDashTime > DashCruiseTime)
					{
						DashSpeed -= DashDeceleration * Time.fixedDeltaTime;
					}
					_rigidbody.velocity = new Vector2(0, DashSpeed);
					if (DashSpeed <= 0f)
					{
						_curDashTime = 0f;
						_rigidbody.velocity = new Vector2(0, 10f);
						DashSpeed = 0f;
						_vertDashing = false;
					}
				}
				else
				{
					// The cooldown only counts down in this idle branch. It does not elapse during
					// a dash, a bump or a cast.
					if (_dashCooldown > 0)
					{
						_dashCooldown -= Time.fixedDeltaTime;
					}
					else if (_nextDash)
					{
						_nextDash = false;
						Dash();
					}

					// Ground sets _pushing. After PushTime on the ground the hero jumps on its
					// own, and the push takes priority over walking.
					if (_pushing && !_jumping) 
					{
						_curPushTime += Time.fixedDeltaTime;
						if (_curPushTime >= PushTime) 
						{
							Jump();
						}
					} else
						if (_moving)
						{
							_rigidbody.velocity = new Vector2(_curMovingSpeed, _rigidbody.velocity.y);
						}

					if (_jumping)
					{
						_jumpTime += Time.fixedDeltaTime;

						// While sliding on a wall, any fall is slowed to 0.5 units per second.
						if (_wallSlide)
						{
							if (_rigidbody.velocity.y < 0f)
							{
								_rigidbody.velocity = new Vector2(0f, -0.5f);
							}
						}
					}
				}
	}

	public void Go()
	{
	}

	/// <summary>
	/// The velocity is cleared first so the jump height does not depend on the prior motion. The
	/// dash series count is also reset, which lifts the long-series cooldown.
	/// </summary>
	private void Jump()
	{
		_pushing = false;
		_jumping = true;
		_isGrounded = false;
		_rigidbody.velocity *= 0f;
		_rigidbody.AddForce(new Vector2(0f, VertForce));

		if (!GameData.Settings.IsSoundsTurnedOff)
        {
            _audioSource.PlayOneShot(_jumpSounds[Random.Range(0, _jumpSounds.Count)]);
        }

        _dashSeriesCount = 0f;

        Jumped.SafeInvoke(this);
        _isCollisionStay = false;
	}

	/// <summary>
	/// Same as Jump but with 1.2 times the vertical force. It is only reached from Dash during a
	/// wall slide.
	/// </summary>
	private void WallJump()
	{
		_pushing = false;
		_jumping = true;
		_isGrounded = false;
		_rigidbody.velocity *= 0f;
		_rigidbody.AddForce(new Vector2(0, VertForce * 1.2f));
		if (!GameData.Settings.IsSoundsTurnedOff)
		{
			_audioSource.PlayOneShot(_jumpSounds[Random.Range(0, _jumpSounds.Count)]);
		}
		_dashSeriesCount = 0f;

	    Jumped.SafeInvoke(this);
        _isCollisionStay = false;
    }

	/// <summary>
	/// The animation, sound and effects play first. After that, a dash made while wall sliding and
	/// not rising becomes a wall jump, and IsDashing stays false.
	/// </summary>
	public void Dash()
	{
		_anim.Play("Dash");
		_curDashTime = 0f;
		if (!GameData.Settings.IsSoundsTurnedOff)
		{
			_audioSource.PlayOneShot(_dashSounds[Random.Range(0, _dashSounds.Count)]);
		}

		if (Confetti)
		{
			Confetti.PSEmit();
		}
		if (_particalTrail)
		{
			_particalTrail.Play();
		}

		if (_wallSlide) 
		{
			if (_rigidbody.velocity.y <= 0f) 
			{
				WallJump();
				return;
			}
		}

	    IsDashing = true;
	    PrevVertSpeed = _rigidbody.velocity.y;
	    DashSpeed = Speed;
	    _dashSeriesCount++;
	    // For example, the 16th dash since the last jump sets a 0.05 s cooldown. Every later dash
	    // does the same until a jump resets the count.
	    if (_dashSeriesCount > 15f)
	    {
	        _dashCooldown = 0.05f;
	    }

	    OnDash.SafeInvoke();
	    Dashed.SafeInvoke(this);
	}

	/// <summary>
	/// A dash at twice the normal starting speed, with no animation and no dash events. The flag it
	/// sets makes the end of the dash, a bump ending or WalkForward interrupt the scroll.
	/// </summary>
	public void Breakthrough()
	{
		_curDashTime = 0f;
		if (!GameData.Settings.IsSoundsTurnedOff)
		{
			_audioSource.PlayOneShot(_dashSounds[Random.Range(0, _dashSounds.Count)]);
		}

		if (Confetti)
		{
			Confetti.PSEmit();
		}

		IsDashing = true;
		PrevVertSpeed = _rigidbody.velocity.y;
		DashSpeed = Speed*2;
		_dashSeriesCount++;
		if (_dashSeriesCount > 15f)
		{
			_dashCooldown = 0.05f;
		}
		_isBreakThrough = true;
	}

	/// <summary>
	/// Only hits made while dashing raise PerformedAttack. A hit while not dashing just plays the
	/// sound.
	/// </summary>
	public void Attack(Monster monster)
	{
		if (NestBoxBird)
		{
			Instantiate(NestBoxBird, transform.position, Quaternion.identity);
		}

        if (!GameData.Settings.IsSoundsTurnedOff && !IsDashing)
        {
            _audioSource.PlayOneShot(HitSound);
        }

        if (!IsDashing)
        {
			return;
		}

	    if (!GameData.Settings.IsSoundsTurnedOff)
	    {
	        _audioSource.PlayOneShot(HitSound);
	    }

	    PerformedAttack.SafeInvoke(this, monster);
	}

	/// <summary>
	/// The scroll-button path: it starts a cast and cancels any dash in progress, restoring the
	/// saved vertical speed.
	/// </summary>
	public void CastSCroll()
	{
		if (_scroll != null)
		{
			if (_scroll.IsReady && !_isScrollButtonPressed && GameController.isGameStarted)
			{
				_scroll.Cast();
				_isScrollCast = true;
				_isScrollButtonPressed = true;

				IsDashing = false;
				_curDashTime = 0f;
				_rigidbody.velocity = new Vector2(0f, PrevVertSpeed);
				DashSpeed = 0f;
			}
		}
	}

	public void UseScroll()
	{
        if (_scroll != null)
		{
			if (_scroll.IsReady)
			{
				_scroll.Use();       
			}
		}
	}

	/// <summary>
	/// A frontal hit is lethal only while the hero is dashing and not invulnerable.
	/// </summary>
	public void FrontHit()
	{
		if (_invulnerability) { return; }
        if (!IsDead && IsDashing)
        {
            DeathAhead();
            CameraScript.Shake();
        }
    }

	public void AboveHit()
	{
		if (_invulnerability) { return; }
        BloodDrops();
        if (!IsDead)
        {
            DeathAbove();
        }
    }

	/// <summary>
	/// Each death path is guarded against repeated death and invulnerability, and calls GameOver
	/// before changing state. Freeing the rotation lets the body tumble, and Died is raised last.
	/// </summary>
	public void DeathAbove()
	{
		if (IsDead) { return; }
		if (_invulnerability) { return; }
		GameOver();
		_rigidbody.fixedAngle = false;
		IsDead = true;
		_anim.SetBool("DeathAbove", true);
		_rigidbody.velocity = new Vector2(0f, 0f);
        LastCry();
        
        if (!GameData.Settings.IsSoundsTurnedOff)
        {
            _audioSource.PlayOneShot(HitSound);
        }

        SpawnSparks();
		CameraScript.Shake();
		SlowMo();
        Died.SafeInvoke(this);
    }

	public void DeathAhead()
	{
		if (IsDead) { return; }
		if (_invulnerability) { return; }
		GameOver();
		SlowMo();
		_rigidbody.fixedAngle = false;
		IsDead = true;
		_rigidbody.velocity = new Vector2(0f, 0f);
        _rigidbody.AddTorque(Random.Range(0, 200));
        var randomX = Random.Range(0, -600);
		_rigidbody.AddForce(new Vector2(randomX, 0f));
		CameraScript.Shake();
        BloodDrops();
        LastCry();

        if (!GameData.Settings.IsSoundsTurnedOff)
        {
            _audioSource.PlayOneShot(HitSound);
        }

        SpawnSparks();

        Died.SafeInvoke(this);
    }

	/// <summary>
	/// A fall while invulnerable revives the hero at the current block instead of killing it.
	/// </summary>
	public void FallDeath()
	{
		if (IsDead) { return; }
		if (_invulnerability)
		{
			Revive();
			return;
		}
		GameOver();
		_rigidbody.fixedAngle = false;
		IsDead = true;
		_rigidbody.AddTorque(Random.Range(0, 200));
        BloodDrops();
        LevelController.FalligDef();
		LastCry();

        Died.SafeInvoke(this);
    }
	
	/// <summary>
	/// A revive is offered only once. After a revive, the next death ends the game directly.
	/// </summary>
	private void GameOver()
	{
		LevelController.GameOver();

        if (_isRevived)
        {
            GameController.Instance.OnGameOver(true);
        }
        else
        {
            GameController.Instance.OfferRevive();
        }
	}

	/// <summary>
	/// Cancels the dash and starts a bump that FixedUpdate runs for BumpTime. An axe fires at the
	/// start of the bump rather than at its end.
	/// </summary>
	public void Bump()
	{
		CameraScript.Shake();
		_curDashTime = 0f;
		DashSpeed = 0f;
		IsDashing = false;
		_bumping = true;
		_rigidbody.velocity = new Vector2(0f, 0f);
        if (_weapons.Active is Axe)
        {
            _weapons.Active.Use();
        }
        if (NestBoxBird)
        {
            var bird = Instantiate(NestBoxBird, transform.position, Quaternion.identity);
            bird.Player = this;
        }
    }

	public void PowerBump()
	{
		CameraScript.Shake();
		_curDashTime = 0f;
		DashSpeed = 0f;
		IsDashing = false;
		_powerBumping = true;
		_curBumpTime = 0.07f;
		_rigidbody.velocity = new Vector2(0f, 0f);
	}

	private void OnCollisionStay2D(Collision2D Coll)
	{
		CollDetection(Coll);
	}

	private void OnCollisionEnter2D(Collision2D Coll)
	{
		CollDetection(Coll);

    }

	/// <summary>
	/// An upward contact normal counts as landing on something. On the wall or monster layers, that
	/// landing is also a head jump or, while diving, a kill.
	/// </summary>
	private void CollDetection(Collision2D Coll)
	{
		if (IsDead)
		{
			return;
		}

        foreach (var contact in Coll.contacts) 
		{
			if (contact.normal.y > 0f) 
			{
				if (Coll.gameObject.layer == LayersData.WallLayer || Coll.gameObject.layer == LayersData.MonstersLayer) 
				{
					if (_dive)
					{
						// A dive kill stops processing the remaining contacts of this collision,
						// so Ground is not reached for it.
						Coll.gameObject.GetComponent<Monster>().Death(gameObject, !GameController.IsNoBlood, WeaponType.None);
						return;
					}
					else
					{
						HeadJump();
					}
				}
				Ground();
			}

			if (contact.normal.x < 0f)
			{
				// A side contact more than 0.3 units above the hero's pivot, on layer 8 and not
				// tagged Bridge, starts a wall slide.
				if ((contact.point.y-0.3f) > CharacterControllerTransform.position.y && Coll.gameObject.layer == 8 && !Coll.gameObject.CompareTag("Bridge"))
				{
					WallSliding();
				}
			}
		}
    }

	/// <summary>
	/// Landing always ends a dive. The rest runs only on the first landing and only while falling
	/// or level, so brushing a surface while rising does not count.
	/// </summary>
	private void Ground()
	{
		if (_dive)
		{
			_dive = false;
			_scroll.Interrupt();
		}

		if (_isGrounded) 
		{
			return;
		}
		if (_rigidbody.velocity.y > 0f) 
		{
			return;
		}
		_isGrounded = true;
		Dist = CharacterControllerTransform.position.x - StartX;
		LevelController.PlayerHeight = CharacterControllerTransform.position.y;
		PlayerHeight = CharacterControllerTransform.position.y;
		_jumpTime = 0f;
		_jumping = false;
		// Landing starts the push timer that FixedUpdate turns into an automatic jump.
		_pushing = true;
		_curPushTime = 0f;
		_anim.Play("Pushing");
		if (IronSteam)
		{
			IronSteam.SteamEmit();
		}
		if (!GameData.Settings.IsSoundsTurnedOff)
		{
			_audioSource.PlayOneShot(LandSound);
		}
	}

	private void WallSliding()
	{
		if (_wallSlide) 
		{
			return;
		}
		_wallSlide = true;
	}

	private void HeadJump()
	{
        if (_weapons.Active is Bomb)
        {
            ((Bomb)_weapons.Active).TryToDrop();
        }
    }

	/// <summary>
	/// Leaving a layer 8 object ends the wall slide and sets gravity scale back to 3.
	/// </summary>
	private void OnCollisionExit2D(Collision2D Coll)
	{
		if (IsDead) 
		{
			return;
		}
		if (Coll.gameObject.layer == 8) 
		{
			_wallSlide = false;
			_rigidbody.gravityScale = 3f;
		}
	}

	/// <summary>
	/// Triggers on layers 15 and 30 kill from the front, and layer 26 is a fall death.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D myTrigger)
	{
		if (myTrigger.gameObject.layer == 15 || myTrigger.gameObject.layer == 30) 
		{
			DeathAhead();
		}
		if (myTrigger.gameObject.layer == 26)
		{
			FallDeath();
		}
	}

	private void LastCry()
	{
		if (!GameData.Settings.IsSoundsTurnedOff)
		{
			_audioSource.PlayOneShot(SpeechControllerScript.HeroLastCriesStatic[Random.Range(0, SpeechControllerScript.HeroLastCriesStatic.Count)]);
		}
	}

	private void SpawnSparks()
	{
		_newSparks = Instantiate(Sparks, CharacterControllerTransform.position, Quaternion.identity);
		_newSparks.Prnt = CharacterControllerTransform;
	}

	/// <summary>
	/// Invoke runs on scaled time, so the 0.15 s delay at a time scale of 0.1 lasts about 1.5 real
	/// seconds before SlowMoEnd restores normal speed and pitch.
	/// </summary>
	private void SlowMo()
	{
		BigEyes = Instantiate(LevelController.GameController.BigEyes, CharacterControllerTransform.position, Quaternion.identity);
		BigEyes.transform.parent = CharacterControllerTransform;
		BigEyes.transform.localPosition = new Vector3(0.11f, 0.35f, -0.1f);
		Time.timeScale = 0.1f;
		_audioSource.pitch = 0.3f;
		Invoke("SlowMoEnd", 0.15f);
	}

	private void SlowMoEnd()
	{
		Time.timeScale = 1f;
		_audioSource.pitch = 1f;
	}

	private void BloodDrops()
	{
		if (!GameController.IsNoBlood) 
		{
			WhiteParticles.Play();
			return;
		}
		WhiteParticles.Play();
	}

	/// <summary>
	/// Stops motion and the dash flag without touching the other movement states.
	/// </summary>
	public void StopMovment()
	{
		_rigidbody.velocity = new Vector2(0f, 0f);
		IsDashing = false;
	}

	/// <summary>
	/// Switches to walking: it cancels the dash, any breakthrough, the queued dash, and all touch
	/// and cast progress, so no stale input fires afterwards.
	/// </summary>
	public void WalkForward()
	{
		_moving = true;
		IsDashing = false;
		_curDashTime = 0f;
		_rigidbody.velocity = new Vector2(0f, PrevVertSpeed);
		DashSpeed = 0f;

		if (_isBreakThrough)
		{
			_scroll.Interrupt();
			_isBreakThrough = false;
		}

		Dist = CharacterControllerTransform.position.x - StartX;
		_nextDash = false;

		_isScrollCast = false;
		_isTouching = false;
		_touchTimer = 0f;
	    _scrollCastTimer = 0;
	}

	/// <summary>
	/// Leaves vertical motion to gravity.
	/// </summary>
	public void StopWalking()
	{
		_moving = false;
		_rigidbody.velocity = new Vector2(0f, _rigidbody.velocity.y);
	}

	public void Dive()
	{
		_dive = true;
	}

	/// <summary>
	/// Only volcano and summerland set a colour. Any other world name leaves new Color(), with all
	/// components zero, which is applied to the sprite, weapons and trail.
	/// </summary>
	public void AdjustColor(string worldName)
	{
		var color = new Color();

		if (worldName == "volcano") 
		{
			color = GameController.VolcanoColorStatic;
		} 
		else if (worldName == "summerland")
		{
			color = GameController.DefaultColorStatic;
		}
		GetComponent<SpriteRenderer>().color = color;
		_weapons.AdjustColor(color);
		_shortTrail.material.SetColor("_Color", color);
	}

	public void PlayFlash()
	{
		_flashAnim.Play("Appear");
	}

    /// <summary>
    /// An active scroll replaces and destroys the previous one and clears cast state. Passive
    /// scrolls are only added to the list.
    /// </summary>
    public void PickUpScroll(SpellsData.DictionaryElement spellData)
    {
        var scroll = Instantiate(spellData.Value.Scroll, CharacterControllerTransform.position, Quaternion.identity);
        scroll.gameObject.transform.parent = CharacterControllerTransform;
        scroll.gameObject.transform.localScale = new Vector3(1, 1, 1);

        scroll.Initialize(this);

        if (spellData.Value.IsPassive)
        {
            _passiveSpells.Add(scroll);
        }
        else
        {
            GameController.Instance.UIController.ScrollInterface.SetSpellIcon(spellData);
            if (_scroll != null)
            {
                Destroy(_scroll.gameObject);
            }
            _scroll = scroll;
            _isScrollCast = false;
            _isBreakThrough = false;
        }
    }

	/// <summary>
	/// Lists are walked from the end so removals do not shift unvisited items. Flying followers are
	/// only removed from the list, while passive scroll objects are also destroyed.
	/// </summary>
	public void RemoveScroll()
	{
		if (_scroll != null)
		{
			Destroy(_scroll.gameObject);
		}

		if (FlyingFollowers.Count > 0)
		{
			for (int i = FlyingFollowers.Count - 1; i >= 0; i--)
			{
				var item = FlyingFollowers[i];
				FlyingFollowers.Remove(item);
			}
		}

        if (_passiveSpells.Count > 0)
        {
            for (int i = _passiveSpells.Count - 1; i >= 0; i--)
            {
                var item = _passiveSpells[i];
                _passiveSpells.Remove(item);
                Destroy(item.gameObject);
            }
        }

        GameController.Instance.UIController.ScrollInterface.Hide();
	}

	public void UpdateScrollCooldown()
	{
		if (_scroll)
		{
			_scroll.RestoreEnergy();
		}
	}

    /// <summary>
    /// Turning it on also makes the hero jump immediately.
    /// </summary>
    public void DragonBreath(bool isOn)
    {
        if (isOn)
        {
            _dragonBreath = true;
            Jump();
        } else
        {
            _dragonBreath = false;
        }
    }

    /// <summary>
    /// Resets the level and current block, then hides the hero for 1.5 s. Revived is raised at
    /// once, while the hero is still inactive.
    /// </summary>
    public void Revive()
	{
		LevelController.Revive();
		LevelController.CurrentBlock.Revive();

	    var targetPosition = LevelController.CurrentBlock.transform.position;
		IsDead = false;
		_cachedTransform.position = new Vector3(targetPosition.x + 1.5f , targetPosition.y + 2f, _cachedTransform.position.z);
		_cachedTransform.rotation = Quaternion.identity;
		_rigidbody.angularVelocity *= 0f;
		_rigidbody.velocity *= 0f;
		_rigidbody.fixedAngle = true;

		if (BigEyes)
		{
			Destroy(BigEyes.gameObject);
		}

		if (_newSparks)
		{
			Destroy(_newSparks.gameObject);
		}

		_isRevived = true;
		Instantiate(_reviveLight, targetPosition + new Vector3(1.5f, 0, 0), Quaternion.identity);

		// The delayed step is scheduled through CoroutinesHolder rather than on this object, which
		// is deactivated right after. It then places the hero 0.1 above the block, clears movement
		// state and grants 5 s of invulnerability.
		CoroutinesHolder.Instance.AfterSeconds(1.5f, () =>
        {
			gameObject.SetActive(true);
			_wallSlide = false;
			IsDashing = false;
			_bumping = false;
			_nextDash = false;
			_rigidbody.velocity *= 0f;
			_cachedTransform.position = new Vector3(targetPosition.x + 1.5f, targetPosition.y + 0.1f, _cachedTransform.position.z);
			SetInvulnerability(5f);
            UiAudioManager.Instance.PlayThunderSound();
        });

		gameObject.SetActive(false);
        Revived.SafeInvoke(this);
	}

	/// <summary>
	/// A call made while already invulnerable is ignored and does not extend the time. The effect
	/// object is created once and then reused by being re-enabled.
	/// </summary>
	public void SetInvulnerability(float time)
	{
		if (_invulnerability) { return; }

		if (!Invulnerability)
		{
			Invulnerability = Instantiate(GameController.Instance.InvulnerabilityEffect, _cachedTransform.position, Quaternion.identity);
		}
		else
		{
			Invulnerability.gameObject.SetActive(true);
		}

		Invulnerability.GetComponent<Transform>().parent = gameObject.transform;
		Invulnerability.GetComponent<Transform>().localScale = new Vector3(1, 1, 1);

		_invulnerability = true;
		CoroutinesHolder.Instance.AfterSeconds(time, () =>
        {
			_invulnerability = false;
			if (Invulnerability)
			{
				Invulnerability.gameObject.SetActive(false);
			}
		});
	}

	public Weapon GetActiveWeapon()
	{
		return _weapons.Active;
	}
}
