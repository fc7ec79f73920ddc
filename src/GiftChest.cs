/*
 * Drives a loot chest that hops in place. After it lands, it is held still for PushTime and then
 * jumps with VertForce. While it is airborne, a separately tracked vertical speed starts one short
 * low-gravity hover per jump after the peak. Contact with a Player-tagged object opens the chest:
 * it plays "Open", spawns CoinsNum coins and falls on layer 12. Once the chest has been seen and
 * then leaves view, it is destroyed when it is more than 25 units horizontally from LcTransform.
 */
using Assets.Scripts.Services;
using UnityEngine;

/// <summary>
/// Родительский скрипт лутбоксов
/// </summary>

public class GiftChest : MonoBehaviour
{
	public float VertForce;
	public float CurVertSpeed;
	public float VertSpeed;
	public float G;

	public GameController GameController;

	public float CurSpeed;
	
	public float HitPoints = 1;
	public float JumpTime;
	public bool IsJumping = true;
	public bool _jumping = false;
	public float _x;
	public float _y;
	public bool _pushing = false;
	public float PushTime;
	public float CurPushTime;
	public int Level;
	  private Animator _anim;
	
	//Атрибуты нахождения коробки на земле
	public bool isGrounded = false;
	public float BaseGravityScale;

	//Замедление падения перед слоганием
	public bool Hover;
	public bool Drop;
	public float HoverTimeout;
	public float HoverTimer;

	public bool IsOpen = false;
	public float DeathTimer;

	private bool _isHited = false;

	//Монетка
	public CoinScript Coin; 
	public int CoinsNum = 0;

	private float HitedTimer = 0;
	private Transform _transform;
	
	public AudioClip JumpSound;
	public AudioClip OpenSound;

	//Компоненты
	private Rigidbody2D _rigidbody;
	//Ренж скиллов
	public string[] Skills;

	//Кровища
	public BloodScript Chip;
	public BloodScript SmallChip;
	public BloodScript VerySmallChip;

	//Главный герой
	public Transform LcTransform;



	private bool _isVisible;
  private bool _toDestroy;

	void Start()
  {
		// FixedUpdate reads LcTransform.position after the chest leaves view, so the static
		// transform must be assigned before that happens.
		LcTransform = SpawnController.LcStaticTransform;
		_transform = transform;
	  _anim = GetComponent<Animator>();
	  _rigidbody = GetComponent<Rigidbody2D>();
	}

	void FixedUpdate()
  {
    if (_toDestroy)
    {
			if (Mathf.Abs(LcTransform.position.x - _transform.position.x) > 25)
        Destroy(gameObject);
    }
    // The hop cycle runs _pushing, then Jump, then _jumping, then grounded, then _pushing again.
    // Both flags start false, so it begins only if one of them is set elsewhere.
    if(!IsOpen && IsJumping)
		{
			if (_pushing)
			{
				// Zeroing the velocity on every step pins the chest in place while it waits.
				_rigidbody.velocity *= 0;
				CurPushTime += Time.deltaTime;
				if (CurPushTime >= PushTime)
				{
					_pushing = false;
					CurPushTime = 0;
					Jump();
				}
			}
			if (_jumping)
			{
				JumpTime += Time.deltaTime;
				CurVertSpeed -= G*Time.deltaTime;
				// Hover starts once the tracked speed turns negative, after more than 0.3 s of a
				// jump and not while an earlier hover runs; G drops to a tenth, e.g. 20 becomes 2.
				if (!Drop && !Hover && CurVertSpeed<0 && JumpTime > 0.3f)
				{
					Drop = true;
					Hover = true;
					G *= 0.1f;
				}
				// The hover ends after HoverTimeout and G is restored, e.g. 2 back to 20. Drop
				// stays true until the next Jump, so each jump hovers at most once.
				if (Hover)
				{
					HoverTimer += Time.deltaTime;
					if(HoverTimer >= HoverTimeout)
					{
						Hover = false;
						G *= 10;
						HoverTimer = 0;
					}
				}
				// Resetting JumpTime also stops collisions from reporting ground again until the
				// next jump passes 0.2 s.
				if (isGrounded)
				{
					JumpTime = 0;
					_jumping = false;
					_pushing = true;
				}

			}
		}
	}

	void Update()
	{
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
	
	private void Jump()
  {
		
		Drop = false;
		// CurVertSpeed is separate from the rigidbody's velocity and only decides when the hover
		// starts.
		CurVertSpeed = VertSpeed;
        _jumping = true;
		isGrounded = false;
		_rigidbody.AddForce(new Vector2(0, VertForce));
		if (!GameData.Settings.IsSoundsTurnedOff)
		  GetComponent<AudioSource>().PlayOneShot(JumpSound);
	}

	public void Destr()
	{
		Destroy (gameObject);
	}

	public void Open()
	{
		_anim.Play("Open");
		// A stronger gravity and a zeroed velocity make the opened chest drop. FixedUpdate skips
		// the hop logic once IsOpen is set.
		_rigidbody.gravityScale = 3;
		IsOpen = true;

		_rigidbody.velocity = new Vector2(0,0);
		// This spawns CoinsNum coins at the chest's position; a value of zero or less spawns none.
		for (var i=1; i<=CoinsNum; i++)
		{
			Instantiate(Coin, _transform.position, Quaternion.identity);
		}

		if (!GameData.Settings.IsSoundsTurnedOff)
		    GetComponent<AudioSource>().PlayOneShot(OpenSound);

		gameObject.layer = 12;
	}
	
	
	private void OnCollisionEnter2D(Collision2D Coll)
	{
		if (!IsOpen)
		{
			// A collision can report several contacts, and _isHited keeps Open from running more
			// than once per Player hit.
			foreach (var point in Coll.contacts)
			{
				if (Coll.gameObject.tag == "Player")
				{
					if (!_isHited)
					{
						_isHited = true;
						Open();
					}
				}
				else 
				{
					// Ground counts only for a contact whose normal points straight up (x exactly
					// 0, y positive) and only after 0.2 s of a jump.
					if (point.normal.x == 0)
        	{
						if (point.normal.y > 0 && JumpTime > 0.2f)
						{
							isGrounded = true;
							
						}
        	}
				}
			}
		}
	}

	private void OnCollisionStay2D(Collision2D Coll) //Контролировать положение в случае соприкосновения сверху
	{
		// Layer 8 is the platform layer.
		if (Coll.gameObject.layer == 8 && JumpTime > 0.2f) //Layer платформы
		        foreach (var point in Coll.contacts)
        {
          if (point.normal.y > 0)
          {
            isGrounded = true;
          }
        }
	}
	
	void OnBecameVisible() {
		if (!_isVisible)
			_isVisible = true; 
	}

	void OnBecameInvisible() {
		// _toDestroy is set only after the chest has been visible, so a chest that spawns
		// off-screen is not marked.
		if (_isVisible)
			_toDestroy = true;
	}
}
