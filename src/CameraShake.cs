/*
 * Jitters the object's local position randomly around where it was at Awake for a set time, then
 * puts it back; a new Shake cancels any running one.
 */
using System.Collections;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
	private Vector3 _originalPos;
	/// <summary>
	/// Set by whichever instance wakes last.
	/// </summary>
	public static CameraShake _instance;

	void Awake()
	{
		_originalPos = transform.localPosition;
		_instance = this;
	}

	public static void Shake(float duration, float amount)
	{
		_instance.StopAllCoroutines();
		_instance.StartCoroutine(_instance.cShake(duration, amount));
	}

	public IEnumerator cShake(float duration, float amount)
	{
		float endTime = Time.time + duration;

		while (Time.time < endTime)
		{
			transform.localPosition = _originalPos + Random.insideUnitSphere * amount;

			duration -= Time.deltaTime;

			yield return null;
		}

		transform.localPosition = _originalPos;
	}
}
