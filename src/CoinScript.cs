/*
 * A coin that is flung with random force and spin, then falls under physics for 1 to 2 s. After
 * that it turns kinematic and accelerates in a straight line to UIController.CoinsTargetPos, where
 * it credits CoinPrice. Coins made outside the pool launch themselves in Start; pooled ones are
 * launched by the pool through Shot and deactivated on arrival.
 */
using GameAnalyticsSDK;
using Assets.Scripts.Services.GameData;
using UnityEngine;

public class CoinScript : MonoBehaviour {

	[SerializeField] private AudioSource _audioSource;
	public float VertForce;
	public float LifeTime;
	float LifeTimer;
	Transform _transform;
	Vector3 _vector3xy = new Vector3 (1f, 1f, 0f);
	Vector3 _vector3z = new Vector3 (0f, 0f, 1f);
	Vector3 _targetPos;
	Vector3 _direction;
	Vector3 _normal;
	float _dirLength;
	float _dashTime;
	float _speed;
	Rigidbody2D _rigidbody;
	public int CoinPrice;
	float _x;
	float _y;
	float _torque;
	public float Acceleration;
	Vector3 _startPos;
	public bool IsInPool;
	Vector3 _zCompens = new Vector3 (0, 0, 1);



	void Awake ()
	{
		_rigidbody = GetComponent<Rigidbody2D>();
		_transform = transform;
		_startPos = _transform.position;
	    if (!Settings.IsSoundsTurnedOff) {
	        _audioSource.Play();
	    }
	}



	// Use this for initialization
	void Start () {
		if (!IsInPool) {
			Shot ();
		}
	}



	public void Shot()
	{
	    if (_rigidbody == null) {
	        _rigidbody = GetComponent<Rigidbody2D>();
	    }
	    // Physics is switched back on because arrival leaves the body kinematic.
	    _rigidbody.isKinematic = false;
	    LifeTime = UnityEngine.Random.Range(1f, 2f);
		LifeTimer = 0;
		_x = UnityEngine.Random.Range (-50, 50);
		_y = UnityEngine.Random.Range (VertForce, VertForce * 1.2f);
		_rigidbody.AddForce(new Vector2(_x, _y));
		_torque = UnityEngine.Random.Range (-100, 100);
		_rigidbody.AddTorque (_torque);
	}



	// Update is called once per frame
	void Update () {
		LifeTimer += Time.deltaTime;
		if (LifeTimer > LifeTime) {
		    if (!_rigidbody.isKinematic) {
		        _rigidbody.isKinematic = true;
		    }
			_direction = UIController.CoinsTargetPos - _transform.position;
			_dirLength = Mathf.Sqrt (_direction.x * _direction.x + _direction.y * _direction.y);
			// sqrt(2·distance/speed) serves as the remaining time, and the coin arrives when it
			// falls to 0.15 s. Speed starts at 0, so the first frame gives infinity and never
			// arrives. For speed 20 and distance 0.2, sqrt(0.02) ≈ 0.14, which counts as arrival.
			_dashTime = Mathf.Sqrt (2f*_dirLength/_speed);
			_normal = _direction / _dirLength;
			_speed += Acceleration * Time.deltaTime;
			_transform.position += _normal * Time.deltaTime * _speed;
			// Removes the z component so the coin stays on the z = 0 plane.
			_zCompens = _vector3z * _transform.position.z;
			_transform.position -= _zCompens;
			if (_dashTime <= 0.15f) {
				UIController.AddCoin (CoinPrice);
				ReturnToStar();
			}
		}
	}



	/// <summary>
	/// Coins not from the pool are destroyed; pooled ones are reset, speed included, and
	/// deactivated.
	/// </summary>
	void ReturnToStar(){
		if (!IsInPool) {
			Destroy (gameObject);
		} 
		else 
		{
			_transform.position = _startPos;
			LifeTimer = 0;
			_speed = 0;
			_rigidbody.velocity *= 0;
			gameObject.SetActive (false);

		}
	}
}
