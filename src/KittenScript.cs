using UnityEngine;

/// <summary>
/// A kitten that jumps out of a chest opened by a cat hero and runs off after _lifeTime.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class KittenScript : MonoBehaviour
{
	[SerializeField]
	private Vector2 _minForce;
	[SerializeField]
	private Vector2 _maxForce;
	[SerializeField]
	private float _lifeTime;

	void Start()
	{
		GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(_minForce.x, _maxForce.x), Random.Range(_minForce.y, _maxForce.y)));
		Destroy(gameObject, _lifeTime);
	}
}
