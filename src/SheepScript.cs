using UnityEngine;

/// <summary>
/// A sheep grazing in the scenery; Death sends it tumbling away with a bleat and removes it after
/// 3 seconds.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class SheepScript : MonoBehaviour
{
	[SerializeField]
	private AudioSource _audioSource;

	public void Death()
	{
		var rigidbody = GetComponent<Rigidbody2D>();
		rigidbody.isKinematic = false;
		rigidbody.AddTorque(Random.Range(-200, 200));
		rigidbody.AddForce(new Vector2(Random.Range(-800, 800), Random.Range(400, 800)));
		if (!GameData.Settings.IsSoundsTurnedOff)
		{
			_audioSource.Play();
		}
		Destroy(gameObject, 3);
	}
}
