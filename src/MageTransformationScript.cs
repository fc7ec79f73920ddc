using UnityEngine;

/// <summary>
/// Added to a monster at the moment it turns into a sheep: it pops the body up to PopScale and
/// back over PopTime seconds, then removes itself.
/// </summary>
public class MageTransformationScript : MonoBehaviour
{
	private const float PopTime = 0.3f;
	private const float PopScale = 1.3f;
	private Vector3 _baseScale;
	private float _timer;

	void Start()
	{
		_baseScale = transform.localScale;
	}

	void Update()
	{
		_timer += Time.deltaTime;
		if (_timer >= PopTime)
		{
			transform.localScale = _baseScale;
			Destroy(this);
			return;
		}

		// Up to PopScale at half time and back down to the base scale.
		var t = _timer / PopTime;
		transform.localScale = _baseScale * (1 + (PopScale - 1) * (1 - Mathf.Abs(2 * t - 1)));
	}
}
