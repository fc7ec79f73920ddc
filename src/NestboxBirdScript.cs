using UnityEngine;

/// <summary>
/// A bird that flies out of the nestbox helmet: it rises along _velocity from where it appeared,
/// or from the hero when Player is set, and is gone after _lifeTime.
/// </summary>
public class NestboxBirdScript : MonoBehaviour
{
	public CharacterController Player;

	[SerializeField]
	private Vector3 _velocity;
	[SerializeField]
	private float _lifeTime;
	private Vector3 _origin;
	private Vector3 _flown;

	void Start()
	{
		_origin = transform.position;
		Destroy(gameObject, _lifeTime);
	}

	void Update()
	{
		_flown += _velocity * Time.deltaTime;
		transform.position = (Player ? Player.CachedTransform.position : _origin) + _flown;
	}
}
