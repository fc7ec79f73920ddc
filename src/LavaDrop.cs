/*
 * Animates one reusable lava drop. After Start or ReturnToStart, gravity is zero and the sprite's
 * texture offset scrolls from -1 toward 0 over _birthtime. Gravity returns at 70% of _birthtime,
 * so the drop then falls. After _lifetime seconds, ReturnToStart resets position, velocity and
 * texture and deactivates the drop so Boiler can use it again.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;

public class LavaDrop : MonoBehaviour
{
	[SerializeField]
	Rigidbody2D _rigidbody2D;
	[SerializeField]
	SpriteRenderer _renderer;

	[SerializeField]
	float _birthtime;
	[SerializeField]
	float _lifetime;
	[SerializeField]
	ParticleSystem _lavaSplashParticles;

	float _birthSpeed;
	[SerializeField]
	float _offset;
	[SerializeField]
	float _remainingLifetime;
	Vector3 _startPos;
	Transform _transform;
	[SerializeField]
	float _spriteLength;

	Vector2 _v2y = new Vector2(0, 1);

	// Use this for initialization
	void Start ()
	{
		_offset = -1;
		_renderer.material.mainTextureOffset = _v2y * -1;

		// Gravity is read before it is zeroed so the delayed callback can restore it; with
		// _birthtime 1 the drop hangs for 0.7 seconds and then falls.
		var gravityScale = _rigidbody2D.gravityScale;
		CoroutinesHolder.Instance.AfterSeconds(_birthtime * 0.7f, () => { _rigidbody2D.gravityScale = gravityScale; });
		_rigidbody2D.gravityScale = 0f;

		_transform = transform;
		_startPos = _transform.localPosition;
		_remainingLifetime = _lifetime;
		// The offset rises by 1 over _birthtime seconds, so it goes from -1 to 0; with _birthtime
		// 0.5 the speed is 2 per second.
		_birthSpeed = 1 / _birthtime;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Elapsed life is _lifetime minus _remainingLifetime, so the texture scrolls only during
		// the first _birthtime seconds.
		if ((_lifetime - _remainingLifetime) < _birthtime)
		{
			_offset += _birthSpeed * Time.deltaTime;
			_renderer.material.mainTextureOffset = _v2y * _offset;
		}

		if (_remainingLifetime > 0)
		{
			_remainingLifetime -= Time.deltaTime;
		}
		else
		{
			ReturnToStart();
		}
	}

	public void ReturnToStart()
	{
		
		// ReturnToStart uses _transform, which Start sets, so it needs Start to have run first.
		_remainingLifetime = _lifetime;
		_transform.localPosition = _startPos;
		// Deactivation stops Update; Boiler's Drop reactivates the drop right after calling this.
		gameObject.SetActive(false);
		_rigidbody2D.velocity *= 0;

		var gravityScale = _rigidbody2D.gravityScale;
		CoroutinesHolder.Instance.AfterSeconds(_birthtime * 0.7f, () => { _rigidbody2D.gravityScale = gravityScale; });
		_offset = -1;
		_renderer.material.mainTextureOffset = _v2y * _offset;
		_rigidbody2D.gravityScale = 0f;
	}

	void OnTriggerEnter2D(Collider2D myTrigger)
	{
		// The splash plays when the drop enters an object named "FallTrigger".
		if (myTrigger.gameObject.name == "FallTrigger")
		{
			_lavaSplashParticles.Play();
		}
	}
}
