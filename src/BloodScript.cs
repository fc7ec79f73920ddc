using UnityEngine;

/// <summary>
/// A pooled particle (blood drop, chip, bubble, ash...): Shot throws it with a random force and it
/// hides itself after _lifeTime, ready to be reused.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class BloodScript : MonoBehaviour
{
	[SerializeField]
	private Vector2 _minForce;
	[SerializeField]
	private Vector2 _maxForce;
	[SerializeField]
	private float _lifeTime;
	private float _lifeTimer;

	/// <summary>
	/// Pools call this right after SetActive(true), so the Rigidbody is fetched here.
	/// </summary>
	public void Shot()
	{
		var rigidbody = GetComponent<Rigidbody2D>();
		rigidbody.velocity = new Vector2(0f, 0f);
		rigidbody.AddForce(new Vector2(Random.Range(_minForce.x, _maxForce.x), Random.Range(_minForce.y, _maxForce.y)));
		_lifeTimer = _lifeTime;
	}

	void Update()
	{
		_lifeTimer -= Time.deltaTime;
		if (_lifeTimer <= 0)
		{
			gameObject.SetActive(false);
		}
	}
}
