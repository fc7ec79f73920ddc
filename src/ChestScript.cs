/*
 * A chest that hops in repeated push-and-jump cycles until something on layer 16 touches it, then
 * opens. FixedUpdate drives the hop: a pause of PushTime, an upward force, a short hover at the
 * top, and landing reported by OnCollisionEnter2D. A locked chest is handed to ChestPanel, which
 * decides its fate. Any other chest plays its open animation, spawns pooled coins and kittens, and
 * raises Opened with a random weapon type of the opener.
 */
using UnityEngine;
using GameAnalyticsSDK;
using System.Linq;
using System;
using Assets.Scripts.Extentions;
using Assets.Scripts.UI.LockedChests;
using Assets.Scripts.Services.GameData;
using Assets.Scripts.DailyQuests;
using Assets.Scripts.Player.Weapons;

public class ChestScript : MonoBehaviour
{
    [SerializeField] private bool _isLockedChest;
    [SerializeField] private LockedChestRarity _rarity;
    [SerializeField] private GameObject _lightEffect;
    
    public bool IsTowerChest;
    public bool IsGiftTowerChest;
	public float HitPoints = 1;
	public float VertForce;
	public float CurVertSpeed;
	public float VertSpeed;
	public float G;
	public bool IsJumping = true;
	public GameController GameController;
	public float CurSpeed;
	public float JumpTime;
	public bool _jumping;
	public float _x;
	public float _y;
	public bool _pushing;
	public float PushTime;
	public float CurPushTime;
	public int Level;
	Animator _anim;
	public bool isGrounded;
	public float BaseGravityScale;
	public bool Hover;
	public bool Drop;
	public float HoverTimeout;
	public float HoverTimer;
	public bool IsOpen;
	public float DeathTimer;
	bool _isHited;
	public CoinScript Coin;
	float HitedTimer;
	Transform _transform;
	public AudioClip JumpSound;
	public AudioClip OpenSound;
	Rigidbody2D _rigidbody;
	public string[] Skills;
	public int Coins;
	public Transform LcTransform;
	bool _isVisible;
	bool _toDestroy;
	public KittenScript Kitten;
	public KittenScript BlackKitten;

	public static event Action<ChestScript, CharacterController, AcquirableObjectType> Opened;



	// Use this for initialization
	void Start ()
	{
		LcTransform = SpawnController.LcStaticTransform;
		_transform = transform;
		_anim = GetComponent<Animator>();
		_rigidbody = GetComponent<Rigidbody2D>();

        if (_lightEffect) {
            Instantiate(_lightEffect, _transform.position, Quaternion.identity);
        }
    }

	void FixedUpdate(){
		// Once marked, the chest is removed only after it is more than 25 units horizontally from
		// the level controller.
		if (_toDestroy)
		{
			if (Mathf.Abs (LcTransform.position.x - _transform.position.x) > 25) {
				Destroy (gameObject);
			}
		}

		if (!IsOpen && IsJumping)
		{
			if (_pushing)
			{
				// The chest is held still through the pause, then jumps.
				_rigidbody.velocity *= 0;
				CurPushTime += Time.deltaTime;
				if (CurPushTime >= PushTime)
				{
					_pushing = false;
					CurPushTime = 0;
					Jump ();
				}
			}
			if (_jumping) // Анимация прыжка
			{
				JumpTime += Time.deltaTime;
				CurVertSpeed -= G * Time.deltaTime;
				// After 0.3 s of jumping, once falling, gravity drops to a tenth for HoverTimeout
				// seconds and is then multiplied back by 10. Drop stays set until the next Jump,
				// so the hover happens once per jump.
				if ((!Drop) && (!Hover) && (CurVertSpeed < 0) && (JumpTime > 0.3f))
				{
					Drop = true;
					Hover = true;
					G *= 0.1f;
				}
				if (Hover)
				{
					HoverTimer += Time.deltaTime;
					if (HoverTimer >= HoverTimeout)
					{
						Hover = false;
						G *= 10;
						HoverTimer = 0;
					}
				}
				if (isGrounded)
				{
					JumpTime = 0;
					_jumping = false;
					_pushing = true;
				}
			}
		}
	}




	// Update is called once per frame
	void Update () 
	{
		// A 0.2 s window in which further hits are ignored. Locked chests never set IsOpen, so a
		// hit after the window calls Open again.
		if (_isHited) 
		{
			HitedTimer += Time.deltaTime;
			if (HitedTimer > 0.2f) 
			{
				_isHited = false;
				HitedTimer = 0;
			}
		}
	}



	void Jump()
	{
		_anim.SetBool("Pushing", false);
		Drop = false;
		CurVertSpeed = VertSpeed;
		_jumping = true;
		isGrounded = false;
		_rigidbody.AddForce(new Vector2(0, VertForce));
	}



	public void Open(CharacterController characterController)
	{
		gameObject.layer = 12;
        if (_isLockedChest)
        {
            if (IsGiftTowerChest)
                GameController.GetTowerGift();
            // The panel reports true when the chest is taken: the stored count for this rarity
            // goes up by one and the chest is destroyed. Otherwise the chest only loses its
            // horizontal speed.
            ChestPanel.Instance.SetNewChest(_rarity, (result) =>
            {
                if (result)
                {
                    LockedChests.SetGatheredLockedChestsCountByRarity(_rarity, LockedChests.GetGatheredLockedChestsCountByRarity(_rarity) + 1);
                    Destroy(gameObject);
                }
                else if (!result)
                {
                    _rigidbody.velocity = new Vector2(0, _rigidbody.velocity.y);
                }
            });
            return;
        }
		_rigidbody.gravityScale = 3;
		
		IsOpen = true;
		_anim.SetBool("Opened", true);
		_rigidbody.velocity = new Vector2(0, 0);

		if (!Settings.IsSoundsTurnedOff)
        {
            GetComponent<AudioSource>().PlayOneShot(OpenSound);
        }

		// Tower chests give half the coins, rounded down by the cast: 7 coins give 3.
		if (IsTowerChest)
		{
			CoinPullScript.CoinSpawn((int)(Coins*0.5f), _transform.position);
		} 
		else
		{
			CoinPullScript.CoinSpawn(Coins, _transform.position);
		}

		if (GameController.PlayerCharacter.Cat) 
		{
			// Runs for i = 1, 2, 3, so three kittens appear within 0.7 units of the chest.
			for (int i = 1; i < 4; i++) 
			{
				Instantiate (Kitten, _transform.position + new Vector3 (UnityEngine.Random.Range (-0.7f, 0.7f), UnityEngine.Random.Range (-0.7f, 0.7f), 0), Quaternion.identity);
			}
		}

		if (GameController.PlayerCharacter.BlackCat) 
		{
			for (int i = 1; i < 4; i++) 
			{
				Instantiate (BlackKitten, _transform.position + new Vector3 (UnityEngine.Random.Range (-0.7f, 0.7f), UnityEngine.Random.Range (-0.7f, 0.7f), 0), Quaternion.identity);
			}
		}

		// Picks one of the character's weapon types other than None at random. The integer Range
		// excludes its upper bound, so every index can be drawn; at least one such type is needed.
		var weaponTypes = characterController.AvailableWeaponTypes.Where(type => type != WeaponType.None).ToList();

		Opened.SafeInvoke(this, characterController, weaponTypes[UnityEngine.Random.Range(0, weaponTypes.Count)].ToAcquirableObjectType());
	}



	void OnCollisionEnter2D(Collision2D coll)
	{
		if (!IsOpen) 
		{
			foreach(var hit in coll.contacts) 
			{
				// The layer test is on the other object, so it gives the same result for every
				// contact; _isHited lets only the first contact open the chest.
				if (coll.gameObject.layer == 16)
				{
					if (!_isHited)
					{
						_isHited = true;
						Open (coll.gameObject.GetComponent<CharacterController> ());
					}
				} 
				else
				{
					// Only a contact whose normal points straight up, after more than 0.2 s of
					// jump, counts as landing and starts the next push pause.
					if (hit.normal.x == 0) 
					{
						if (hit.normal.y > 0)
						{
							if (JumpTime > 0.2f)
							{
								isGrounded = true;
							}
						}
					}
				}
			}
		}
	}



	void OnBecameVisible()
	{
		if (!_isVisible) {
			_isVisible = true;
		}
	}
}
