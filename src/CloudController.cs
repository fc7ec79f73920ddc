using UnityEngine;

/// <summary>
/// Drifts the background clouds to the left, wrapping each one that passes -_wrapDistance back to
/// +_wrapDistance; Reset puts every cloud back where the scene placed it.
/// </summary>
public class CloudController : MonoBehaviour
{
	[SerializeField]
	private Transform[] _clouds;
	[SerializeField]
	private float _speed;
	[SerializeField]
	private float _wrapDistance;
	private Vector3[] _startPositions;

	void Awake()
	{
		_startPositions = new Vector3[_clouds.Length];
		for (int i = 0; i < _clouds.Length; i++)
		{
			_startPositions[i] = _clouds[i].localPosition;
		}
	}

	void Update()
	{
		foreach (var cloud in _clouds)
		{
			cloud.localPosition -= new Vector3(_speed * Time.deltaTime, 0f, 0f);
			if (cloud.localPosition.x < -_wrapDistance)
			{
				cloud.localPosition += new Vector3(2 * _wrapDistance, 0f, 0f);
			}
		}
	}

	public void Reset()
	{
		for (int i = 0; i < _clouds.Length; i++)
		{
			_clouds[i].localPosition = _startPositions[i];
		}
	}
}
